/*
 * Holds this body at 25000 mass, and drops it to 1500 only while it is inside a collider tagged
 * MassZone.
 */
using UnityEngine;

public class AIMassZone : MonoBehaviour {
	
	  
 void Start()
 {
    rigidbody.mass = 25000;
}


 void OnTriggerEnter(Collider MassZone)
 {
        if (MassZone.tag == "MassZone")
         {
         	rigidbody.mass = 1500;
       }

    }

     void OnTriggerExit(Collider MassZone)
     {
        if (MassZone.tag == "MassZone")
         {
         	rigidbody.mass = 25000;
       }

   }


}
