/*
 * Sets this body's linear drag one second after start. The value comes from the first scene marker
 * found in a fixed order, and then from which car marker is present: STIN, dukesingle or
 * goliathsingle.
 */
using UnityEngine;
using System.Collections;

public class DifficultyBalancing : MonoBehaviour {


	/// <summary>
	/// Only the first marker found runs its branch. With no marker, drag becomes 0.10 at once,
	/// without the wait. For example, SWR2 with goliathsingle and no STIN gives 0.1065.
	/// </summary>
	IEnumerator Start()
	{

		if (GameObject.Find ("OVF")) {
			// Each branch waits one second before it writes drag, so it replaces whatever drag the
			// body has by then.
			yield return new WaitForSeconds (1);

				if(GameObject.Find("goliathsingle") != null)
				rigidbody.drag = 0.1037f;

					else
						rigidbody.drag = 0.1f;


		}

		else if (GameObject.Find ("SWF2")) {

			yield return new WaitForSeconds (1);

				if(GameObject.Find("goliathsingle") != null)
				rigidbody.drag = 0.1055f;
				
					else
						rigidbody.drag = 0.1f;

		}

		else if (GameObject.Find ("SWR2")) {

			yield return new WaitForSeconds (1);

				// STIN is checked before goliathsingle, so STIN decides the value when both are
				// present.
				if(GameObject.Find("STIN") != null)
				rigidbody.drag = 0.1017f;

					else {

						if(GameObject.Find("goliathsingle") != null)
							rigidbody.drag = 0.1065f;
						else
							rigidbody.drag = 0.1f;

						}



			}

		else if (GameObject.Find ("ALPF")) {

			yield return new WaitForSeconds (1);

				if(GameObject.Find("goliathsingle") != null)
				rigidbody.drag = 0.1037f;

					else
						rigidbody.drag = 0.1f;

		}

		else if (GameObject.Find ("ALPR")) {

			yield return new WaitForSeconds (1);

				if(GameObject.Find("goliathsingle") != null)
				rigidbody.drag = 0.1046f;

					else
						rigidbody.drag = 0.1f;

		}

		else if (GameObject.Find ("AZF2")) {

			yield return new WaitForSeconds (1);

				if(GameObject.Find("STIN") != null)
				rigidbody.drag = 0.1010f;

					else {

						// Without STIN or goliathsingle, this branch falls back to 0.10075 rather
						// than 0.1.
						if(GameObject.Find("goliathsingle") != null)
							rigidbody.drag = 0.1090f;
								else
						rigidbody.drag = 0.10075f;

						}

		}
	
		else if (GameObject.Find ("AZR")) {

			yield return new WaitForSeconds (1);
		
				// When neither dukesingle nor goliathsingle is present, this branch leaves drag
				// unchanged.
				if(GameObject.Find("dukesingle") != null)
				rigidbody.drag = 0.1010f;

					else {

						if(GameObject.Find("goliathsingle") != null)
							rigidbody.drag = 0.1070f;

						}




		}
		
		else if (GameObject.Find ("Metro")) {

			// Without goliathsingle, drag is left as it was.
			yield return new WaitForSeconds (1);

			if(GameObject.Find("goliathsingle") != null)
				rigidbody.drag = 0.1025f;

		}

		else if (GameObject.Find ("MetroR")) {

			// As with Metro, drag changes here only when goliathsingle exists.
			yield return new WaitForSeconds (1);

			if(GameObject.Find("goliathsingle") != null)
				rigidbody.drag = 0.1045f;

		}

		else if (GameObject.Find ("NEON")) {

			yield return new WaitForSeconds (1);

			if(GameObject.Find("dukesingle") != null)
				rigidbody.drag = 0.0985f;

			else {

				if(GameObject.Find("goliathsingle") != null)
				rigidbody.drag = 0.1092f;

					else

						rigidbody.drag = 0.1035f;

					}
	}

		else if (GameObject.Find ("NEONR")) {

			yield return new WaitForSeconds (1);
			
			// NEONR likewise leaves drag unchanged when neither car marker exists.
			if(GameObject.Find("dukesingle") != null)
				rigidbody.drag = 0.1020f;
			
			else {
			
				if(GameObject.Find("goliathsingle") != null)
					rigidbody.drag = 0.1060f;
			
				}
}

			else if (GameObject.Find ("THEMEPARK")) {
			
			yield return new WaitForSeconds (1);
			
			if(GameObject.Find("dukesingle") != null)
				rigidbody.drag = 0.1150f;
			
			else {
			
				if(GameObject.Find("goliathsingle") != null)
					rigidbody.drag = 0.1155f;
				
				else

					rigidbody.drag = 0.11f;
			}
		}

		else if (GameObject.Find ("THEMEPARKREVERSE")) {
			
			yield return new WaitForSeconds (1);
			



			// Precedence here is STIN, then dukesingle, then goliathsingle, with 0.11 as the
			// fallback.
			if(GameObject.Find("STIN") != null)
				rigidbody.drag = 0.1150f;
			
			else {

				if(GameObject.Find("dukesingle") != null)
					rigidbody.drag = 0.1130f;

				else {

					if(GameObject.Find("goliathsingle") != null)
						rigidbody.drag = 0.1350f;
				
				else

					rigidbody.drag = 0.11f;

						}
			}
		}

		else 
						rigidbody.drag = 0.10f;

}



}
