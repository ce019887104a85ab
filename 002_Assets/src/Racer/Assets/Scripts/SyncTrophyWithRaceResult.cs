/*
 * Shows only the trophy whose index equals the active profile's recorded position for this season
 * and race; a position outside options hides them all.
 */
using UnityEngine;

[AddComponentMenu("Racer/Career/Sync Trophy With Race Result")]
public class SyncTrophyWithRaceResult : MonoBehaviour {
	public GameObject[] options;
	public int season;
	public int race;

	public void Awake () {
	    int position = CareerManager.Instance[CareerManager.Instance.ActiveProfile].records[season].positions[race];
		for(int i=0; i<options.Length; i++) {
			options[i].active = i == position;
		}
	}
}
