/*
 * Sets world gravity, which every rigidbody shares, to -130 inside a GravityMedCar trigger and
 * back to -20 after leaving it.
 */
using UnityEngine;

public class GravityMediumCar : MonoBehaviour {

	void OnTriggerEnter(Collider MedGravity) {
	
				if (MedGravity.tag == "GravityMedCar")
						Physics.gravity = new Vector3 (0, -130, 0);
		}

		
	void OnTriggerExit(Collider MedGravity) {
	
				if (MedGravity.tag == "GravityMedCar")
						Physics.gravity = new Vector3 (0, -20, 0);

		}    

}
