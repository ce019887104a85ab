/*
 * Three seconds after start, if dukes exists, raises this collider's friction to 0.9 dynamic and
 * 1.2 static.
 */
using UnityEngine;
using System.Collections;

public class WallColliderIfHardCar : MonoBehaviour {


IEnumerator Start(){
	


yield return new WaitForSeconds(3);


	if ( GameObject.Find("dukes") != null) {
		// Reading collider.material gives this collider its own material instance, so the shared
		// asset stays unchanged.
		collider.material.dynamicFriction = 0.9f;
		collider.material.staticFriction = 1.2f;
		
		}
	else
		print ("something");
	
}
}
