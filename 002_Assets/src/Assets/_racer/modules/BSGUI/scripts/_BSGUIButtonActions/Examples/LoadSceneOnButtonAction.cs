/*
 * Loads a configured scene through the loading screen when the button is released, passing the
 * scene, screen and autoHide fields through unchanged.
 */
using UnityEngine;

/// <summary>
/// Load scene on button action.
/// </summary>
[AddComponentMenu("Racer/BSGUI/Actions/Button/Load Scene")]
public class LoadSceneOnButtonAction : MonoBehaviour 
{
	public BSGUIButton button;
	public string scene = string.Empty;
	public string screen = string.Empty;
	public bool autoHide = true;
	
	public void Reset()
	{
		button = GetComponent<BSGUIButton>();
	}
	
	public void OnEnable()
	{
		button.changed += HandleButtonchanged;
	}
	public void OnDisable()
	{
		button.changed -= HandleButtonchanged;
	}
	void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		// Only the release event triggers a load; other click event types are ignored.
		if(type == ClickedEvent.released)
		{
			LoadingScreen.Instance.LoadScene(scene, screen, autoHide);
		}
	}
}
