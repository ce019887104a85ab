/*
 * Offsets this object along its local axes at start, choosing the shift from which named marker
 * objects are in the scene; most branches also require career1 to exist.
 */
using UnityEngine;
using System.Collections;

public class AMove8 : MonoBehaviour {
		
	
 IEnumerator Start()
 {



		if (  GameObject.Find("OVF")  &&  GameObject.Find("career1") )
		 transform.Translate(-1.796598f,0,31.581f);




		if (  GameObject.Find("SWF")  &&  GameObject.Find("career1") )
		 transform.Translate(0,0,-30.778f);



		if (  GameObject.Find("SWR")  &&  GameObject.Find("career1") )
		 transform.Translate(0,0,-30.8f);


		// Under ALPF, career1 adds 101 forward and then dukes takes 181 back, so with both markers
		// present the net shift is -80 along local z.
		if (GameObject.Find ("ALPF")) {

			if ( GameObject.Find("career1") ) 

				transform.Translate(0,0,101);
   
			// This yield is inside the coroutine, so when ALPF exists every check below runs only
			// after the 0.01 second wait.
			yield return new WaitForSeconds(0.01f);
			
			if ( GameObject.Find("dukes") ) {



				print ("XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX");



				transform.Translate(0,0,-181);
				}
			 

		}  







		if (  GameObject.Find("ALPR")  &&  GameObject.Find("career1") )
		 transform.Translate(0,0,0);


		if (  GameObject.Find("AZF")  &&  GameObject.Find("career1") )
		 transform.Translate(0,0,0);
	
		
		
		
		
		if (  GameObject.Find("AZR")  &&  GameObject.Find("career1") )
		 transform.Translate(0,0,0);
		
		
		
		
		
		if (  GameObject.Find("METF")  &&  GameObject.Find("career1") )
		 transform.Translate(0,0,0);
		
		
		
		
		
		if (  GameObject.Find("METR")  &&  GameObject.Find("career1") )
		 transform.Translate(0,0,0);
		
		
		










	
	
	}
	
}
