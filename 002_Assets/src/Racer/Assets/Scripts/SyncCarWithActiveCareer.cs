/*
 * In Awake, activates the option indexed by the active profile's season car, leaving the other
 * options untouched.
 */
using UnityEngine;

[AddComponentMenu("Racer/Career/Sync Car With Active Career")]
public class SyncCarWithActiveCareer : MonoBehaviour {
    public GameObject[] options;

    public void Awake() {
        options[CareerManager.Instance
            .Season(
                CareerManager.Instance[CareerManager.Instance.ActiveProfile]
            ).car].active = true;
    }

}
