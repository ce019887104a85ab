/*
 * On each enable, shows the objects if the existence of a valid profile matches hasActiveProfile
 * and hides them otherwise; recursive decides whether children follow.
 */
using UnityEngine;

[AddComponentMenu("Racer/Career/Sync With Has Active Profile")]
public class SyncWithHasActiveProfile : MonoBehaviour {
    public GameObject[] objects;
	public bool recursive;

	public bool hasActiveProfile = true;

    public void OnEnable() {
        bool result = CareerManager.Instance.HasValidProfile == hasActiveProfile;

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
