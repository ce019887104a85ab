/*
 * Hides this object's renderer for the first seven seconds, then shows it.
 */
using UnityEngine;
using System.Collections;

public class HidePauseAtStartOfRace : MonoBehaviour {
	
	
 IEnumerator Start()
 {
       renderer.enabled = false;
       yield return new WaitForSeconds(7);
       renderer.enabled = true;
 }

}
