/*
 * Activates the active profile's current track: the profile's race indexes its season's tracks,
 * and that track number indexes options.
 */
using UnityEngine;

[AddComponentMenu("Racer/Career/Sync Track With Active Career")]
public class SyncTrackWithActiveCareer : MonoBehaviour {
    public GameObject[] options;

    public void Awake() {
        options[CareerManager.Instance.Season(
            CareerManager.Instance[
                CareerManager.Instance.ActiveProfile])
                    .tracks[CareerManager.Instance[
                        CareerManager.Instance.ActiveProfile].race]].active
                            = true;
    }

}
