/*
 * Mover variant that eases the alpha of a FadeMultipleObjectsRecursive from its current value to
 * alpha over the inherited time, snaps to the target, and reports finish two frames later.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Racer/Garage/Fader")]
public class Fader : Mover {
	public FadeMultipleObjectsRecursive fade;
	public float alpha;
	
	public override void Move () {
		StartCoroutine(DoFade());
	}
	
	private IEnumerator DoFade() {
		float start = fade.alpha;
		float t = 0f;
		while(t < time) {
			t += Time.deltaTime;
			fade.alpha = Mathf.Lerp(start, alpha, Mathfx.SmoothStep(t, 0f, time));
			yield return null;
		}
		fade.alpha = alpha;
		
		yield return null;
		yield return null;
		End ();
	}
}
