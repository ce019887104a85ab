/*
 * Moves its object along a SmoothedPath at speed units per physics step and can turn it to face a
 * point one step ahead.
 */
using UnityEngine;

using Melrera;
using Melrera.Path;

[AddComponentMenu("Melrera/Path/Path Follower")]
public class SmoothedPathFollower : MonoBehaviour
{
    public SmoothedPath path;
    public float distanceAlong = 0.0f;
    public float speed = 1.0f;
    public bool useOrientation = false;

    DistanceAlongCache cache = new DistanceAlongCache();

    public void FixedUpdate()
    {
        distanceAlong += speed * Time.fixedDeltaTime;
        transform.position = path.PositionAtDistanceAlong(distanceAlong, ref cache);
        // Taking back the normalised value wraps looped paths and clamps open ones, so
        // distanceAlong stays within the path length.
        distanceAlong = cache.normalisedDistanceAlong;

        if (useOrientation)
        {
            Vector3 forward = path.PositionAtDistanceAlong(distanceAlong + speed * Time.fixedDeltaTime, ref cache);
            transform.LookAt(forward);
        }
    }
}
