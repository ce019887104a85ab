/*
 * On each physics step, adds 0.4 downward velocity to any rigidbody inside this trigger.
 */
using UnityEngine;

public class DOWNFORCE : MonoBehaviour {

	
 void OnTriggerStay(Collider other){
 
        if (other.attachedRigidbody){
        
            other.attachedRigidbody.AddForce(-Vector3.up * 0.4f, ForceMode.VelocityChange);

        }
   }

}
