/*
 * Loads a configured scene through the loading screen when the attached Clickable reports a
 * release, using its clickChanged event instead of a button's changed event.
 */
using UnityEngine;

/// <summary>
/// Load scene on click action.
/// </summary>
[AddComponentMenu("Racer/BSGUI/Actions/Load Scene On Action")]
public class LoadSceneOnAction : MonoBehaviour 
{
	public Clickable clickable;
	public string scene = string.Empty;
	public string screen = string.Empty;
	/// <summary>
	/// Passed straight to LoadScene as its third argument.
	/// </summary>
	public bool autoHide = true;
	
	public void Reset()
	{
		clickable = GetComponent<Clickable>();
	}
	
	public void OnEnable()
	{
		clickable.clickChanged += HandleClickableclickChanged;
	}
	public void OnDisable()
	{
		clickable.clickChanged -= HandleClickableclickChanged;
	}
	void HandleClickableclickChanged (Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		// Other event types are ignored.
		if(type == ClickedEvent.released)
		{
			LoadingScreen.Instance.LoadScene(scene, screen, autoHide);
		}
	}
}
