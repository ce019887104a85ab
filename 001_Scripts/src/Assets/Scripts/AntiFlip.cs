/*
 * While this body touches a collider tagged wall, it is pushed down by 0.4 velocity units on every
 * physics step.
 */
using UnityEngine;

public class AntiFlip : MonoBehaviour {
	


	
 void OnCollisionStay(Collision col){
 
        if (col.gameObject.tag == "wall"){
        
            rigidbody.AddForce(-Vector3.up * 0.4f, ForceMode.VelocityChange);
            
            print ("WORKING WORKING WORKING");

        }
   }
}
