/*
 * Copies the active career profile's name into the text once, in Awake.
 */
using UnityEngine;

[AddComponentMenu("Racer/Career/Sync Active Career Name")]
public class SyncActiveCareerName : MonoBehaviour {
    public CustomFont text;

    public void Awake() {
        text.Text = CareerManager.Instance[CareerManager.Instance.ActiveProfile].name;
    }

}
