/*
 * Lets the local player step through cars with the next and previous buttons, acting only on
 * release. Each step hides the current large and small icon and assigns the neighbouring car index
 * through LocalPlayer, which broadcasts it. It then shows the new icons and hides whichever button
 * would step past either end of the icon array.
 */
using UnityEngine;

[AddComponentMenu("Racer/Multiplayer/Lobby/Select Car")]
public class SelectCar : MonoBehaviour {
	public BSGUIButton next;
	public BSGUIButton previous;
	public GameObject[] icons;
	public GameObject[] smallIcons;
	private LocalPlayer local;
	
	public void Start() {
		next.changed += HandleNextchanged;
		previous.changed += HandlePreviouschanged;
		
		local = LocalPlayer.Instance;
		// Starts at car 0 without touching icons or buttons, so their starting visibility comes
		// from the scene.
		local.AssignCar(0);
	}
	
	private void HandleNextchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == ClickedEvent.released) {
			icons[local.CarID].active = false;
			smallIcons[local.CarID].active = false;
			
			local.AssignCar(local.CarID + 1);
			
			icons[local.CarID].active = true;
			smallIcons[local.CarID].active = true;
			
			if(!(previous.gameObject.active)) {
				previous.gameObject.active = true;
			}
			
			// Reaching the last index hides next; with three icons that is index 2, so the +1
			// above cannot go past the array.
			if(local.CarID == icons.Length - 1) {
				next.gameObject.SetActiveRecursively(false);
			}
		}
	}

	private void HandlePreviouschanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == ClickedEvent.released) {
			icons[local.CarID].active = false;
			smallIcons[local.CarID].active = false;
			
			local.AssignCar(local.CarID - 1);
			
			icons[local.CarID].active = true;
			smallIcons[local.CarID].active = true;
			
			if(!(next.gameObject.active)) {
				next.gameObject.active = true;
			}
			
			if(local.CarID == 0) {
				previous.gameObject.SetActiveRecursively(false);
			}
		}
	}
}
