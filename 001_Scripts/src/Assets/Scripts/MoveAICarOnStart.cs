/*
 * Shifts this object along local z 4.6 seconds after start. The distance comes from the first
 * scene marker found and, on some layouts, also from whether dukes or STIN exists.
 */
using UnityEngine;
using System.Collections;

public class MoveAICarOnStart : MonoBehaviour {

	IEnumerator Start() {


        
        
        // Speedway collider ground moves the object 150 forward and Oval Colider Ground moves it
        // 110, with no car check.
        if (GameObject.Find("Speedway collider ground")!= null) {
            yield return new WaitForSeconds(4.6f);
        
        transform.Translate(0,0,150);
        
        }

		else if (GameObject.Find("Oval Colider Ground")!= null) {
            yield return new WaitForSeconds(4.6f);
        
        transform.Translate(0,0,110);
        
        }

		else if (GameObject.Find("AlpineForwards")!= null) {
            yield return new WaitForSeconds(4.6f);



		// On AlpineForwards only dukes triggers a move, taking the object 95 back.
		if (GameObject.Find("dukes") != null)
			
		transform.Translate(0,0,-95);

		}


		else if (GameObject.Find("AztecForwards")!= null) {
            yield return new WaitForSeconds(4.6f);

		if (GameObject.Find("dukes") != null)
			
		transform.Translate(0,0,0);

}

			else if (GameObject.Find("AztecReverse")!= null) {
				yield return new WaitForSeconds(4.6f);

				if (GameObject.Find("dukes") != null)

					transform.Translate(0,0,-150);




				}

						else if (GameObject.Find("Metro")!= null) {

						// This prints before the wait, so the message appears at start rather than
						// when the object moves.
						print ("metro");
							yield return new WaitForSeconds(4.6f);

							// dukes is checked first, so with both markers present the car goes 65
							// back and the STIN move is skipped.
							if (GameObject.Find("dukes") != null)
					
					transform.Translate(0,0,-65, Space.Self);

						else

						if (GameObject.Find("STIN") != null) { 

					print("STING STING STING STING STING STING STING STING STING STING STING STING STING STING");

						transform.Translate(0,0,15, Space.Self);

					}


						}


						else if (GameObject.Find("MetroR")!= null) {

						print ("metro reverse");
							yield return new WaitForSeconds(4.6f);

							if (GameObject.Find("dukes") != null)
					
					transform.Translate(0,0,-65, Space.Self);

						else

						if (GameObject.Find("STIN") != null) { 

					print("STING STING STING STING STING STING STING STING STING STING STING STING STING STING");

						// Same precedence as Metro, but with STIN the object moves 40 forward
						// instead of 15.
						transform.Translate(0,0,40, Space.Self);

							}


				}


		}


}
