/*
 * An empty component listed in the Racer menu; it has no behavior.
 */
using UnityEngine;

[AddComponentMenu("Racer/Setup Device")]
public class SetupDevice : MonoBehaviour {

}
