using UnityEngine;

public class MenuWheelSpin : MonoBehaviour {
	
	
 void Update ()
 {
 transform.Rotate(Time.deltaTime * 0, 0, 200);
 }
}
