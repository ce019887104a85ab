/*
 * On button release, adds each leaderboard row's number to the matching driver in the active
 * career profile, sorts the standings and completes the race.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("Racer/BSGUI/Actions/Button/Complete Career Race")]
[RequireComponent(typeof(BSGUIButton))]
public class CompleteCareerRaceOnButtonAction : MonoBehaviour
{
	public BSGUIButton		button;
	public Results			leaderboard;
	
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
			var profile = CareerManager.Instance[CareerManager.Instance.ActiveProfile];
			
			foreach (var result in this.leaderboard.table)
			{
				// grab name and increment points
				var nameAndPointsToUpdate = (from row in profile.points where row.name.ToLower() == result.name.Text select row).FirstOrDefault();
				// The match compares the profile name, lowercased, with the row's name text; the
				// row's time text is parsed as the points to add.
				nameAndPointsToUpdate.points += int.Parse(result.time.Text);
			}
			
			// Highest points first.
			profile.points.Sort((a, b) => b.points.CompareTo(a.points));
			
			CareerManager.Instance.CompleteRace(profile);
		}
	}
}
