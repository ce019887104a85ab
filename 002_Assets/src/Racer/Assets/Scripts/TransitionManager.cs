/*
 * SwitchMenu finds the page with the given name, hides the current one, shows the new one and
 * moves the menu camera to its camera point. An unknown name or the current page does nothing.
 */
using UnityEngine;

[AddComponentMenu("Racer/Garage/Transition Manager")]
public class TransitionManager : MonoBehaviour {
	public Page[] pages;
	public Page current;
	public Transform menuCamera;
	
	public void SwitchMenu(string destination) {
		foreach(Page page in pages) {
			if(page.name == destination && page != current) {
				if(current != null)
					current.Hide();
				page.Show();
				current = page;
				if(menuCamera != null) {
					menuCamera.position = page.cameraPoint.position;
					menuCamera.rotation = page.cameraPoint.rotation;
				}
				return;
			}
		}
	}
}
