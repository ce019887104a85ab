/*
 * Shows the stored defaultName preference value in the text once, during Awake.
 */
using UnityEngine;
using Melrera;

[AddComponentMenu("Racer/Career/Sync Default Name")]
public class SyncDefaultName : MonoBehaviour {

    public PlayerPrefsString defaultName;
    public CustomFont text;

    public void Awake () {
	    text.Text = defaultName.Value;
	}
}
