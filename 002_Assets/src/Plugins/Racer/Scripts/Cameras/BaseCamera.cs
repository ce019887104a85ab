/*
 * Base class for race cameras; each subclass reports its own field of view.
 */
using UnityEngine;

public abstract class BaseCamera : MonoBehaviour 
{
	public abstract float FoV { get; }
}
