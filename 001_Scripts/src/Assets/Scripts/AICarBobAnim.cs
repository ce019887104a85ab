using UnityEngine;
using System.Collections;


public class AICarBobAnim : MonoBehaviour {
	
	
	 /// <summary>
	 /// Keeps the AI cars still for the first 15 seconds before CarBob starts.
	 /// </summary>
	 IEnumerator Start()
 {
       //puts the animation into a null state
       animation.Stop();
       //waits for 15 seconds
       yield return new WaitForSeconds(15);
       //plays the animation
       animation.Play("CarBob");
 }
	

}
