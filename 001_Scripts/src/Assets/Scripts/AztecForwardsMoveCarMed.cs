/*
 * Moves this object 30 units back along local z when dukes exists.
 */
using UnityEngine;

public class AztecForwardsMoveCarMed : MonoBehaviour {
	


	void Start () {

		if (GameObject.Find ("dukes") != null) 

			transform.Translate (0,0,-30);
		
}

}
