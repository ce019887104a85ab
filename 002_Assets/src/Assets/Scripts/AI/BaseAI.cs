/*
 * Base for an AI that drives a car on a track, reporting its distance along.
 */
using UnityEngine;

public abstract class BaseAI : MonoBehaviour
{
	public BaseCar car;
	public SmoothedPath track;

	public abstract float DistanceAlong { get; }
}
