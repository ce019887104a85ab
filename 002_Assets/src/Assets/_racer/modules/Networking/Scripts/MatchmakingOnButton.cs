/*
 * Starts matchmaking for a fixed number of players, using the match tracker's current data, when
 * the button is released.
 */
using UnityEngine;

/// <summary>
/// Matchmaking on button.
/// </summary>
[AddComponentMenu("Racer/BSGUI/Actions/Button/Matchmaking")]
[RequireComponent(typeof(BSGUIButton))]
public class MatchmakingOnButton : MonoBehaviour 
{
	public BSGUIButton button;
	public int players = 4;
	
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
			// The tracker and its data are logged before FindMatch is called with players, which
			// defaults to 4.
			Debug.Log(MatchTracker.Instance);
			Debug.Log(MatchTracker.Instance.Data);
			MatchTracker.Instance.FindMatch(MatchTracker.Instance.Data, players);
		}
	}
}
