/*
 * Inside a trigger tagged GravityPlayerOnly, sets world gravity to -130 and restores -20 on exit.
 * The change applies to every rigidbody in the scene.
 */
using UnityEngine;

public class GravityPlayerOnly : MonoBehaviour {
	
	void OnTriggerEnter(Collider GravityPlayerOnly) {
	
	if (GravityPlayerOnly.tag == "GravityPlayerOnly") 
	{ 
		
		print(" HIT HIT HIT HIT HIT HIT HIT HIT HIT HIT HIT");
	Physics.gravity = new Vector3(0, -130, 0);
	
	}


}
	
	
	void OnTriggerExit(Collider GravityPlayerOnly) {

	if (GravityPlayerOnly.tag == "GravityPlayerOnly") 
	Physics.gravity = new Vector3(0, -20, 0);
	
}
	
}
