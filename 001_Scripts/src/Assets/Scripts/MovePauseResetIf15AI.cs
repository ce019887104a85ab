/*
 * With career1, shifts this object -85 on local x, and MovePositionHudBack adds 20 back, for a net
 * -65.
 */
using UnityEngine;

public class MovePauseResetIf15AI : MonoBehaviour {

	void Awake()
	{

		

		if (GameObject.Find("career1")) {
                transform.Translate(-85,0,0);

		if (GameObject.Find("MovePositionHudBack"))

					transform.Translate(20,0,0);

		}



	}
}
