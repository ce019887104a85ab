/*
 * Spins this object about its local z axis at 200 degrees per second, whatever the frame rate.
 */
using UnityEngine;

public class MenuWheelSpin : MonoBehaviour {
	
	
 void Update ()
 {
 transform.Rotate(0, 0, Time.deltaTime * 200);
 }
}
