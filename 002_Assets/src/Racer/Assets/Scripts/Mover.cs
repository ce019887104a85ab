/*
 * Coroutine that eases localPosition from where it is to target over time seconds, snaps to
 * target, then a frame later raises OnMoveFinished with itself as source; subclasses override Move
 * and call End to report completion the same way.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Racer/Garage/Mover")]
public class Mover : MonoBehaviour {
	public delegate void Finished(Mover source);
	
	public event Finished OnMoveFinished;
	
	public Vector3 target = Vector3.zero;
	public float time = 1f;
	
	public void Reset() {
		target = transform.localPosition;
	}
	
	public virtual void Move() {
		StartCoroutine(DoMove());
	}
	
	private IEnumerator DoMove() {
		Vector3 start = transform.localPosition;
	    float t = 0f;
		while(t < time) {
			t += Time.deltaTime;
			transform.localPosition = Vector3.Lerp(start, target, Mathfx.SmoothStep(t, 0f, time));
			yield return null;
		}
		transform.localPosition = target;
		
		yield return null;
		End();
	}
	
	protected void End() {
		if(OnMoveFinished != null) {
			OnMoveFinished(this);
		}
	}
}
