/*
 * Each physics step records the rotation, and touching a collider tagged PlayerCar snaps back to
 * the rotation recorded on the last step.
 */
using UnityEngine;

public class AISpinPrevent : MonoBehaviour {
	
public Quaternion OriginalPosition;
	  
 void FixedUpdate()
 {
    OriginalPosition = transform.rotation;



}


 void OnTriggerEnter(Collider hit)
	{
	 if (hit.transform.tag == "PlayerCar")
	 transform.rotation = OriginalPosition;	

   }
}
