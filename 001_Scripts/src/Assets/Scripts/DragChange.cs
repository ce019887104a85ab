/*
 * Changes this body's angular drag while it is inside tagged drift-zone triggers and restores a
 * base value on exit. The base is picked once in Start from which scene markers exist.
 */
using UnityEngine;

public class DragChange : MonoBehaviour {
	
	
	
	
	/// <summary>
	/// Base angular drag restored when leaving any zone: 22.75 if Alpine or Metro exists, otherwise
	/// 24.
	/// </summary>
	private float TurnAmmount;

	void Start() {



		if (GameObject.Find ("Alpine")) {
		
		TurnAmmount = 22.75f;
						
		} 
	else {

		if (GameObject.Find("Metro")) {

						TurnAmmount = 22.75f;

				} else 
		

						TurnAmmount = 24f;
		


		}

		

	}
	/// <summary>
	/// Lower angular drag lets the body keep rotating. DriftZone sets 0.4, while the Mid, MidHigh
	/// and Low zones set 14, 8 and 20.
	/// </summary>
	void OnTriggerEnter(Collider DZone)
	{
		if (DZone.tag == "DriftZone") 
						
			rigidbody.angularDrag = 0.4f;
		
		else 
			
			if (DZone.tag == "DriftZoneMid")
			
				rigidbody.angularDrag = 14f;
		
		else

			if (DZone.tag == "DriftZoneMidHigh")
			
				rigidbody.angularDrag = 8f;
		
		
		else

			if (DZone.tag == "DriftZoneLow")
			
				rigidbody.angularDrag = 20f;


		else
		
		if (DZone.tag == "DriftZoneLowHardCar") {

			
			// DriftZoneLowHardCar applies only when goliathsingle exists; otherwise the drag stays
			// as it was.
			if(GameObject.Find("goliathsingle") != null) {
	
			print ("WORKING WORKING WORKING WORKING WORKING WORKING WORKING WORKING WORKING WORKING WORKING WORKING WORKING WORKING WORKING ");
			
			rigidbody.angularDrag = 20f;			
					}		
			}
			
		}
	

	/// <summary>
	/// Exit writes the base value rather than the drag held before entry, so leaving one zone while
	/// still inside another also resets the drag to the base.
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

		else

			if (DZone.tag == "DriftZoneLow") 
			
				rigidbody.angularDrag = TurnAmmount;
		
		else
		
		if (DZone.tag == "DriftZoneLowHardCar") {

			
			if(GameObject.Find("goliathsingle") != null) {
	
			print ("FINISHED FINISHED FINISHED FINISHED FINISHED FINISHED FINISHED FINISHED FINISHED FINISHED FINISHED FINISHED FINISHED FINISHED ");
			
			rigidbody.angularDrag = TurnAmmount;			
								}
			
					}

}
	

}
