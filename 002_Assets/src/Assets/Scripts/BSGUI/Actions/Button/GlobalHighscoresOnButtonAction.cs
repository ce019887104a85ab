/*
 * Loads the records scene when the button is released. No BSGUIButton is required on this object,
 * so button must be assigned or found by Reset.
 */
using UnityEngine;

[AddComponentMenu("Racer/BSGUI/Actions/Button/Global Highscores")]
public class GlobalHighscoresOnButtonAction : MonoBehaviour
{
	public BSGUIButton		button;

	public void Reset()
	{
		this.button = GetComponent<BSGUIButton>();
	}
	
	public void OnEnable()
	{
		this.button.changed += HandleButtonchanged;
	}
	
	public void OnDisable()
	{
		this.button.changed -= HandleButtonchanged;
	}
	
	private void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if (type == ClickedEvent.released)
		{
			Application.LoadLevel("records");
		}
	}
}
