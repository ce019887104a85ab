/*
 * On each enable, shows the objects if whether a free slot exists (NextFreeSlot not -1) matches
 * hasSlots and hides them otherwise; recursive decides whether children follow.
 */
using UnityEngine;

[AddComponentMenu("Racer/Career/Sync Profile With Has Free Slots")]
public class SyncWithhasFreeSlots : MonoBehaviour {
    public GameObject[] objects;
	public bool recursive;

	public bool hasSlots = true;

    public void OnEnable() {
        bool result = (CareerManager.Instance.NextFreeSlot != -1) == hasSlots;

		if(recursive) {
			foreach(GameObject obj in objects) {
				obj.SetActiveRecursively(result);
			}
		} else {
			foreach(GameObject obj in objects) {
				obj.active = result;
			}
		}
    }
}
