/*
 * Setting alpha writes it into the material colour of every renderer below, inactive ones
 * included. Reading it returns the last value set, starting at 1.
 */
using UnityEngine;

[AddComponentMenu("Racer/Garage/Fade Multiple Objects Recursive")]
public class FadeMultipleObjectsRecursive : MonoBehaviour {
	private float current = 1f;
	
	public float alpha {
		get { return current; }
		set {
			current = value;
			foreach(Renderer r in GetComponentsInChildren<Renderer>(true)) {
				Color c = r.material.color;
				c.a = value;
				r.material.color = c;
			}
		}
	}
}
