/*
 * For profile slot index, shows the saved profile's name, or hides both buttons and leaves the
 * text unchanged when the slot holds no valid profile.
 */
using UnityEngine;

[AddComponentMenu("Racer/Career/Sync Profile With Career")]
public class SyncProfileWithCareer : MonoBehaviour {
    public int index;
	public GameObject button;
	public GameObject delateButton;
	public CustomFont text;

	public void Start () {
	    if(CareerManager.Instance.Valid(index)) {
			CareerManager.Profile profile = CareerManager.Instance[index];
			text.Text = profile.name;
		} else {
			button.SetActiveRecursively(false);
			delateButton.SetActiveRecursively(false);
		}
	}
}
