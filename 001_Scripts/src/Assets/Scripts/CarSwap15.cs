/*
 * When career1 exists, swaps the position and rotation of the objects named 8 and 15, so both
 * objects must exist.
 */
using UnityEngine;

public class CarSwap15 : MonoBehaviour {
	


	void Start () {

		if (GameObject.Find("career1")) {
			
			GameObject firstcar = GameObject.Find ("8");
			GameObject secondcar = GameObject.Find ("15");			

			

			// The first car's pose is cached here because the next two lines overwrite it before
			// the second car receives it.
			var pos1 = firstcar.transform.position;
			var rot1 = firstcar.transform.rotation;
			

			firstcar.transform.position = secondcar.transform.position;
			firstcar.transform.rotation = secondcar.transform.rotation;
		
			secondcar.transform.position = pos1;
			secondcar.transform.rotation = rot1;
			
}	
	
}

}
