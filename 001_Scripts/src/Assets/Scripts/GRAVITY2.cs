/*
 * Any collider entering this trigger sets world gravity to -200, and any collider leaving resets
 * it to -20.
 */
using UnityEngine;

public class GRAVITY2 : MonoBehaviour {
	
	void OnTriggerEnter(Collider other){
		Physics.gravity = new Vector3(0, -200, 0);
		
		
		
	}
	
	
	void OnTriggerExit(Collider other){
		Physics.gravity = new Vector3(0, -20, 0);
		
		
	}
	
	

}
