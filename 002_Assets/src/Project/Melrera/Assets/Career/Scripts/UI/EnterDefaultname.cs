/*
 * Lets the player edit a name with the on-screen keyboard and keeps it in PlayerPrefs under
 * keyname; Start first seeds that key from the label's current text, and releasing the button
 * opens the keyboard.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Racer/Career/Enter Default Name")]
public class EnterDefaultname : MonoBehaviour 
{
	public string keyname = "player_name";
	public bool sync = true;
	public int maxLength = 11;
	public CustomFont text;
	public BSGUIButton button;
	
	private TouchScreenKeyboard keyboard;
	
	public void Start()
	{
		PlayerPrefs.SetString (keyname, text.Text);
	}
	
	public void OnEnable()
	{
		button.changed += HandleButtonchanged;
	}
	
	public void OnDisable()
	{
		button.changed -= HandleButtonchanged;
	}

	private void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		
		// keyboard is non-null while input is open, so repeated taps don't open a second keyboard.
		if(type == ClickedEvent.released && keyboard == null)
		{
			StartCoroutine (DoTextInput());
		}
	}
	
	private IEnumerator DoTextInput()
	{
		keyboard = TouchScreenKeyboard.Open(PlayerPrefs.GetString (keyname), TouchScreenKeyboardType.ASCIICapable, false, false, false, false);
		
		while(keyboard.active)
		{
			// Truncates to maxLength every frame: with 11 allowed and 14 typed, the last 3
			// characters are removed.
			if(keyboard.text.Length > maxLength)
			{
				string kbText = keyboard.text;
				kbText = kbText.Remove(maxLength, Mathf.Max(0, kbText.Length - maxLength));
				keyboard.text = kbText;
			}
			
			text.Text = keyboard.text.ToLower();
			if(sync)
				PlayerPrefs.SetString (keyname, text.Text);
			yield return null;
		}
		
		// Cleared once the keyboard closes so that the next release can open it again.
		keyboard = null;
		yield break;
	}
}
