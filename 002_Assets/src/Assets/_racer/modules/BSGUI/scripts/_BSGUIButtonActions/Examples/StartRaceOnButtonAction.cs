/*
 * Loads the single-player race scene for the track the single-player tracker already holds. The
 * load happens either when the button is released or when an alert answer of "Yes" reaches the
 * alert handler.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Start race on button action.
/// </summary>
[RequireComponent(typeof(BSGUIButton))]
[AddComponentMenu("Racer/BSGUI/Actions/Button/Start Race")]
public class StartRaceOnButtonAction : MonoBehaviour 
{
	public BSGUIButton button;
	public string[] trackNames;
	public List<Pair> aiTotalLookup;
	
	
	[ContextMenu("Fill AI Lookup")]
	public void FillAILookup()
	{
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
			DoLoad();
		}
	}
	/// <summary>
	/// SinglePlayerTracker.Instance.Track must be set beforehand and must be a valid index into
	/// trackNames.
	/// </summary>
	private void DoLoad()
	{
		//load!
		LoadingScreen.Instance.LoadScene("singleplayer_race", trackNames[SinglePlayerTracker.Instance.Track], false);
	}
	private void HandleEtceteraManageralertButtonClicked (string text)
	{
		// The comparison is exact and case-sensitive; any other answer does nothing.
		if(text == "Yes")
		{
			DoLoad();
		}
	}
	
	[System.Serializable]
	public class Pair
	{
		public int maxAI = 7;
	}
}
