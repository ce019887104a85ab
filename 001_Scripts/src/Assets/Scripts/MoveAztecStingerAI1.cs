/*
 * When career1 exists and at least one object is tagged STING, moves this object 150 back along
 * local z.
 */
using UnityEngine;

public class MoveAztecStingerAI1 : MonoBehaviour {

	void Start () 

	{

		if (GameObject.Find("career1") && GameObject.FindGameObjectsWithTag ("STING").Length > 0 )  

				transform.Translate(0,0,-150);

		}


}
