/*
 * Changes angular drag inside three drift-zone tags and restores a base on exit. The base is 11.25
 * when Alpine or Metro exists, and 12.5 otherwise.
 */
using UnityEngine;

public class DragChangeHardCar : MonoBehaviour {
	
	
	
	
	private float TurnAmmount;

	void Start() {



		if (GameObject.Find ("Alpine")) {
		
		TurnAmmount = 11.25f;
						
		} 
	else {

		if (GameObject.Find("Metro")) {

						TurnAmmount = 11.25f;

				} else 
		

						TurnAmmount = 12.5f;
		


		}

		

	}
	/// <summary>
	/// Any tag other than these three, including DriftZoneLow, leaves angular drag untouched.
	/// </summary>
	void OnTriggerEnter(Collider DZone)
	{
		if (DZone.tag == "DriftZone") 
						
			rigidbody.angularDrag = 0.4f;
		
		else 
			
			if (DZone.tag == "DriftZoneMid")
			
				rigidbody.angularDrag = 7f;
		
		else

			if (DZone.tag == "DriftZoneMidHigh")
			
				rigidbody.angularDrag = 4f;
		
		

			
		}
	

	/// <summary>
	/// Each of the three tags restores the base picked in Start, not the value held before entry.
	/// </summary>
	void OnTriggerExit(Collider DZone)
	{
		if (DZone.tag == "DriftZone") 
			
			rigidbody.angularDrag = TurnAmmount;
		else

			if (DZone.tag == "DriftZoneMid") 
			
				rigidbody.angularDrag = TurnAmmount;
		else

			if (DZone.tag == "DriftZoneMidHigh") 
			
				rigidbody.angularDrag = TurnAmmount;


}
	

}
