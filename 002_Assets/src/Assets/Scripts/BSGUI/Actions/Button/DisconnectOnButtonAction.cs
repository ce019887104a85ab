/*
 * Ends the current match through the match tracker when the attached button is released.
 */
using UnityEngine;

[AddComponentMenu("Racer/BSGUI/Actions/Button/Disconnect")]
[RequireComponent(typeof(BSGUIButton))]
public class DisconnectOnButtonAction : MonoBehaviour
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
	
	/// <summary>
	/// Only the release event acts; other button changes are ignored.
	/// </summary>
	private void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if (type == ClickedEvent.released)
		{
			MatchTracker.Instance.Disconnect();
		}
	}
}
