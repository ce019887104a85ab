/*
 * Holds the local player's chosen car index in a first-come singleton. Every assignment is
 * broadcast reliably to peers as identifier, dash, car, the format that MatchTracker.ChooseCar
 * splits.
 */
using UnityEngine;

[AddComponentMenu("Racer/Multiplayer/Local Player")]
public class LocalPlayer : MonoBehaviour {
	private static LocalPlayer instance = null;
	public static LocalPlayer Instance {
		get {
			return instance;
		}
	}
	
	private int carID = 0;
	public int CarID {
		get {
			return carID;
		}
	}
	
	public void Awake() {
		if(instance == null) instance = this;	
	}
	
	public void AssignRandomly() {
		AssignCar(0);
	}
	
	public void AssignCar(int id) {
		carID = id;
		MatchTracker.Instance.SendToAll("MatchTracker", "ChooseCar", GameCenterBinding.playerIdentifier() + "-" + id.ToString());
	}
}
