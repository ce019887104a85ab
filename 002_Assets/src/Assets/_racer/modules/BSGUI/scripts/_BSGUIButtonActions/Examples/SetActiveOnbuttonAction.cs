/*
 * Makes the profile at a fixed index the career manager's active profile when the button is
 * released.
 */
using UnityEngine;

/// <summary>
/// Set active on button action.
/// </summary>
[RequireComponent(typeof(BSGUIButton))]
[AddComponentMenu("Racer/BSGUI/Actions/Button/Set Active Career")]
public class SetActiveOnbuttonAction : MonoBehaviour 
{
	public BSGUIButton button;
	/// <summary>
	/// Set per button in the inspector; if left unchanged, the default -1 is written as it is.
	/// </summary>
	public int index = -1;
	
	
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
		if(type == ClickedEvent.released)
		{
			CareerManager.Instance.ActiveProfile = index;
		}
	}
}
