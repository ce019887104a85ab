/*
 * On button release, sets up a quick single-player race on a randomly picked track and loads it.
 * The track id drawn from trackIds is used directly as an index into lapsForTracks and trackNames,
 * so those arrays must be long enough for the largest id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Quick play on button action.
/// </summary>
[AddComponentMenu("Racer/BSGUI/Actions/Button/Quick Play")]
[RequireComponent(typeof(BSGUIButton))]
public class QuickPlayOnButtonAction : MonoBehaviour 
{
	public BSGUIButton button;
	public int[] trackIds;
	public string[] trackNames;
	public int[] lapsForTracks;
	public List<Pair> aiTotalLookup;
	
	[ContextMenu("Fill AI Lookup")]
	public void FillAILookup()
	{
		// From the inspector context menu, sets the tracker's AI total to 18, the same value
		// DoLoad uses.
		SinglePlayerTracker.Instance.TotalAI = 18;
	}
	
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
			Debug.Log("Beginning load function");
			DoLoad();
		}
	}
	
	private void DoLoad()
	{
		SinglePlayerTracker.Instance.TotalAI = 18;
		// Random.Range with int arguments excludes the upper bound, so any entry of trackIds can
		// be picked; an empty array throws.
		SinglePlayerTracker.Instance.Track = trackIds[Random.Range(0,trackIds.Length)];
		SinglePlayerTracker.Instance.playerCarId = 0;
		SinglePlayerTracker.Instance.Laps = lapsForTracks[SinglePlayerTracker.Instance.Track];
		//load!
		LoadingScreen.Instance.LoadScene("singleplayer_race", trackNames[SinglePlayerTracker.Instance.Track], false);
	}
	
	[System.Serializable]
	public class Pair
	{
		public int maxAI = 7;
	}
}
