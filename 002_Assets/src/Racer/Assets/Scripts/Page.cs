/*
 * Menu page whose visibility follows its movers: Show activates the page and every object in
 * toEnable, then runs moveIn, while Hide runs moveOut. When either mover finishes, the page
 * records visible, and if moveOut finished it deactivates itself and the listed objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Racer/Garage/Page")]
public class Page : MonoBehaviour {
	public Transform cameraPoint;
	public bool visible;
	public List<GameObject> toEnable;
	public Mover moveIn;
	public Mover moveOut;
	
	public void Reset() {
		cameraPoint = transform.FindChild("camera_point");
		
		FillToEnable();
	}
	

	[ContextMenu("Fill To Enable")]
	public void FillToEnable() {
		// Breadth-first walk that collects every active descendant, skipping inactive ones and
		// their whole subtrees, so Show later restores exactly the objects that were on when this
		// ran.
		toEnable.Clear();
		Queue<Transform> queue = new Queue<Transform>();
		for(int i=0; i<transform.GetChildCount(); i++) {
			queue.Enqueue(transform.GetChild(i));
		}
		while(queue.Count > 0) {
			Transform current = queue.Dequeue();
			if(current.gameObject.active) {
				toEnable.Add(current.gameObject);
				for(int j=0; j<current.GetChildCount(); j++) {
					queue.Enqueue(current.GetChild(j));
				}
			}
		}
	}
	
	public void OnEnable() {
		moveIn.OnMoveFinished += HandleOnMoveFinished;
		moveOut.OnMoveFinished += HandleOnMoveFinished;
	}
	
	public void OnDisable() {
		moveIn.OnMoveFinished -= HandleOnMoveFinished;
		moveOut.OnMoveFinished -= HandleOnMoveFinished;
	}
	
	public void Show() {
		gameObject.active = true;
		foreach(GameObject obj in toEnable) {
			if(obj != null)
				obj.active = true;
		}
		moveIn.Move();
	}
	
	public void Hide() {
		moveOut.Move();
	}
	
	private void SetVisible(bool visible) {
		this.visible = visible;
		if(!this.visible) {
			gameObject.active = false;
			foreach(GameObject obj in toEnable) {
				if(obj != null)
					obj.active = false;
			}
		}
	}
	
	private void HandleOnMoveFinished (Mover source) {
		SetVisible(source == moveIn);
	}
}
