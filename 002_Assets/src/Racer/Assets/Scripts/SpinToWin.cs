/*
 * Turns the object each frame by rotationPerSecond degrees times frame time, about its local axes.
 */
using UnityEngine;

[AddComponentMenu("Racer/Garage/Spin To Win")]
public class SpinToWin : MonoBehaviour {
	public Vector3 rotationPerSecond = Vector3.zero;
	
	private void Update() {
		transform.rotation *= Quaternion.Euler(rotationPerSecond * Time.deltaTime);
	}
}
