using UnityEngine;

/// <summary>
/// Lock local on button.
/// </summary>
[AddComponentMenu("Racer/BSGUI/Actions/Button/Lock Local")]
[RequireComponent(typeof(BSGUIButton))]
public class LockLocalOnButton : MonoBehaviour
{
	public BSGUIButton button;
	public Lobby lobby;
	public GameObject[] toActivate;
	public GameObject[] toDeactivate;
	
	public void Reset()
	{
		button = GetComponent<BSGUIButton>();
	}
	
	public void OnEnable()
	{
		button.changed += HandleButtonchanged;
	}
	public void OnDisable()
	{
		button.changed -= HandleButtonchanged;
	}
	/// <summary>
	/// Handles the buttonchanged.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='touch'>
	/// Touch.
	/// </param>
	/// <param name='hitPoint'>
	/// Hit point.
	/// </param>
	/// <param name='type'>
	/// Type.
	/// </param>
	void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		// The car is assigned before LockLocal so the lobby never locks a player without one. -1
		// means no car.
		if(type == ClickedEvent.released)
		{
			//ensure we have a car!
			if(LocalPlayer.Instance.CarID == -1)
			{
				LocalPlayer.Instance.AssignCar(0);
			}
			lobby.LockLocal();
			// Activation runs before deactivation, so an object listed in both ends up inactive.
			foreach(GameObject go in toActivate)
			{
				go.SetActiveRecursively(true);
			}
			foreach(GameObject go in toDeactivate)
			{
				go.SetActiveRecursively(false);
			}
		}
	}
}
