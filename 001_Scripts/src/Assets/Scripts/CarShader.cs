/*
 * Declares an empty component, so attaching it adds no behaviour to its object.
 */
using UnityEngine;

public class CarShader : MonoBehaviour {

}
