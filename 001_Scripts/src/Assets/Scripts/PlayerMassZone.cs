/*
 * Keeps this body at 1500 mass, raising it to 2250 only while it is inside a collider tagged
 * MassZone.
 */
using UnityEngine;

public class PlayerMassZone : MonoBehaviour {
	
	  
 void Start()
 {
    rigidbody.mass = 1500;
}


 void OnTriggerEnter(Collider MassZone)
 {
        if (MassZone.tag == "MassZone")
         {
         	rigidbody.mass = 2250;
       }

    }

     void OnTriggerExit(Collider MassZone)
     {
        if (MassZone.tag == "MassZone")
         {
         	rigidbody.mass = 1500;
       }

   }


}
