using UnityEngine;
using System.Collections;


public class PlayerCarBob : MonoBehaviour {
	
	
	 /// <summary>
	 /// The player's bob starts at 10 seconds, five seconds before the AI cars' CarBob.
	 /// </summary>
	 IEnumerator Start()
 {
       //puts the animation into a null state
       animation.Stop();
       //waits for 10 seconds
       yield return new WaitForSeconds(10);
       //plays the animation
       animation.Play("PlayerCarBob");
 }

}
