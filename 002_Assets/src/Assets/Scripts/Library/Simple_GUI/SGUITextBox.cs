/*
 * Shows an editable multi-line text area. When the user edits it, OnTextBoxChanged is sent, with
 * this component as its argument, to the scripts on its GameObject.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Simple GUI/Text Box")]
public class SGUITextBox : SGUIBase
{
	public bool visible = true;
	public string value = string.Empty;
	public int maxLength = int.MaxValue;
	public SendMessageOptions options = SendMessageOptions.DontRequireReceiver;

	override public void DoGUI()
	{
		if (visible)
		{
			if (skin != null)
			{
				GUI.skin = skin;
			}
			
			string s = (string.IsNullOrEmpty(style)) ? "textfield" : style;
			// Clearing the flag first means that only an edit to this control can trigger the
			// message.
			GUI.changed = false;
			value = GUI.TextArea(CalculateRegion(), value, maxLength, s);
			
			if (GUI.changed)
			{
				SendMessage("OnTextBoxChanged", this, options);
			}
		}
	}
}
