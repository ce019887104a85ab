/*
 * Minimal AI component that stores a position and reports zero distance along the track.
 */
using UnityEngine;

[AddComponentMenu("Racer/AI/Waypoints")]
public class Waypoints : BaseAI
{
	public Vector3				position = Vector3.zero;
    public override float DistanceAlong { get { return 0.0f; } }
}
