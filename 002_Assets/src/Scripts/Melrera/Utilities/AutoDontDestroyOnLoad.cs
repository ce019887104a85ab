/*
 * Keeps this object alive across level loads, from its first enable onward.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
[AddComponentMenu("Melrera/Utilities/Auto Dont Destroy On Load")]
public class AutoDontDestroyOnLoad : MonoBehaviour
{
	public void OnEnable()
	{
		DontDestroyOnLoad(gameObject);
	}
}
