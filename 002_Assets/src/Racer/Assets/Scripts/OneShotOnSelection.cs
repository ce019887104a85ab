/*
 * Plays clip through the shared AudioPool whenever the SwipeMenu reports a selection, subscribing
 * only while this component is enabled.
 */
using UnityEngine;

[AddComponentMenu("Racer/Garage/One Shot On Selection")]
public class OneShotOnSelection : MonoBehaviour {
    public SwipeMenu menu;
    public AudioClip clip;

	public void Reset() {
		menu = GetComponent<SwipeMenu>();
	}
	
	public void OnEnable() {
		menu.OnSelection += HandleMenuOnSelection;
	}

	public void OnDisable() {
		menu.OnSelection -= HandleMenuOnSelection;
	}

	private void HandleMenuOnSelection (int id) {
        AudioPool.Instance.Play(clip);
	}
}
