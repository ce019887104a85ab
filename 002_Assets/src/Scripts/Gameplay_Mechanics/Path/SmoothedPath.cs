using System.Collections.Generic;

using UnityEngine;

using Melrera.Path;

/// <summary>
/// A path made of straight segments between controlPoints. Corners are smoothed only when sampled.
/// Segments are rebuilt lazily on the first query after Recalculate.
/// </summary>
[AddComponentMenu("Melrera/Path/Path")]
public class SmoothedPath : MonoBehaviour
{
    public List<Transform> controlPoints = new List<Transform>();
    public bool looped = false;
    public int gizmoSubdivisions = 10;
    /// <summary>
    /// Given in world units and compared squared in ClosestDistanceAlong, so 20 means 400.
    /// </summary>
    public float resetSearchThreshold = 20.0f;
    [HideInInspector]
    public List<Segment> segments = new List<Segment>();

    bool initialsed = false;
    float length = 0.0f;

    /// <summary>
    /// Returns true if this Smoothedpath was initialised.
    /// </summary>
    public bool Initialised
    {
        get { return initialsed; }
    }
    /// <summary>
    /// Returns the length of this path.
    /// </summary>
    public float Length
    {
        get { return length; }
    }

    /// <summary>
    /// Initilises this path.
    /// </summary>
    public void Initialise()
    {
        //first we clear all the stuff.
        length = 0.0f;
        // Cleared before the checks. An early return therefore leaves no segments and Length at 0.
        segments.Clear();
        //fail if we don't have any control points
        if (controlPoints.Count == 0) { return; }
        //generate our segments
        for (int i = 0; i < controlPoints.Count - 1; ++i)
        {
            // Length is the running total so far, so each segment starts where the previous one
            // ends. For example, lengths 3 and 4 give starts 0 and 3 and a total of 7.
            segments.Add(new Segment(controlPoints[i], controlPoints[i + 1], Length));
            //make sure we don't got a 0.0f length
            if (segments[segments.Count - 1].Length > float.Epsilon)
                length = length + segments[segments.Count - 1].Length;
            else
                segments.RemoveAt(segments.Count - 1);
        }
        //fail if something weird happened and we don't have any segments
        if (segments.Count == 0) { return; }
        //if we're looped, add the last part
        if (looped)
        {
            // With a single segment, the closing segment runs back from point 1 to point 0.
            if (segments.Count == 1)
                segments.Add(new Segment(controlPoints[1], controlPoints[0], Length));
            else
                segments.Add(new Segment(controlPoints[controlPoints.Count - 1], controlPoints[0], Length));
            length = length + segments[segments.Count - 1].Length;
        }
        //see the initialisation is done.
        initialsed = true;
    }
    [ContextMenu("Recalculate")]
    public void Recalculate()
    {
        // Only marks the path dirty. The segments are rebuilt on the next query or gizmo draw.
        initialsed = false;
    }
    [ContextMenu("Generate")]
    public void Generate()
    {
        // Replaces the list with the direct children in hierarchy order.
        controlPoints = new List<Transform>(transform.GetChildCount());
        for (int i = 0, n = transform.GetChildCount(); i < n; ++i)
            controlPoints.Add(transform.GetChild(i));
        Recalculate();
    }
    [ContextMenu("Reverse")]
    public void Reverse()
    {
        // Index 0 stays first and the rest reverse, so A,B,C,D becomes A,D,C,B. Each point's
        // metadata is reversed as well.
        controlPoints.Reverse(1, controlPoints.Count - 1);
        foreach (Transform t in controlPoints)
        {
            PathMetadataContainer meta = t.gameObject.GetComponent<PathMetadataContainer>();
            if (meta != null)
            {
                meta.Metadata.Reverse();
            }
        }
        Recalculate();
    }
    [ContextMenu("Nudge")]
    public void Nudge()
    {
        // Rotates right by one, so A,B,C,D becomes D,A,B,C. Requires at least one control point.
        Transform nudged = controlPoints[controlPoints.Count - 1];
        controlPoints.RemoveAt(controlPoints.Count - 1);
        controlPoints.Insert(0, nudged);
        Recalculate();
    }

    /// <summary>
    /// A looped path wraps into [0, Length]. For example, with Length 10, -3 gives 7 and 23 gives
    /// 3. An unlooped path clamps.
    /// </summary>
    public float NormaliseDistanceAlong(float distanceAlong)
    {
        if (looped)
        {
            //calculate a normalised distance along for the looped path.
            while (distanceAlong < 0.0f) { distanceAlong += Length; }
            while (distanceAlong > Length) { distanceAlong -= Length; }
        }
        else
        {
            //calculate a normalised distance along for the unlooped path.
            distanceAlong = Mathf.Clamp(distanceAlong, 0.0f, Length);
        }

        return distanceAlong;
    }

    /// <summary>
    /// Returns the index of the segment whose distance range contains distanceAlong, or -1 if none
    /// is found. The reference segment is tested first, because successive queries usually land in
    /// the same segment.
    /// </summary>
    public int SegmentIndexAtDistanceAlong(float distanceAlong, int reference)
    {
        //validate the reference
        if (reference >= segments.Count || reference < 0) { reference = 0; }
        //declare our 'terminator', the segment we will search until.
        //for unlooped paths, we will search the entire path.
        int terminator = (looped ? reference : segments.Count);
        //normalise our distance along
        distanceAlong = NormaliseDistanceAlong(distanceAlong);
        //test our given reference first for efficiency
        if (Mathfx.IsWithinRange(distanceAlong, segments[reference].StartDistanceAlong, segments[reference].EndDistanceAlong))
        {
            return reference;
        }
        else
        {
            // Continues forward from the reference, wrapping at the end of the list.
            reference = (reference + 1) % segments.Count;
            while (reference != terminator)
            {
                if (Mathfx.IsWithinRange(distanceAlong, segments[reference].StartDistanceAlong, segments[reference].EndDistanceAlong))
                {
                    return reference;
                }
                reference = (reference + 1) % segments.Count;
            }
        }
        //return -1 if unsuccesful.
        return reference == terminator ? -1 : reference;
    }

    /// <summary>
    /// Advances given segment index by an amount.
    /// </summary>
    /// <param name="current">Current segment.</param>
    /// <param name="distance">Distance to advance by.</param>
    public int AdvanceSegment(int current, int distance)
    {
        //return failure if the given segment is out of range.
        if (current < 0 || current >= segments.Count)
        {
            return -1;
        }
        //adjust the given segment.
        current = current + distance;
        //if we are looped, wrap the cicle around.
        if (looped)
        {
            // For example, with 5 segments, 4 + 1 gives 0 and 0 - 1 gives 4.
            while (current < 0) { current += segments.Count; }
            while (current >= segments.Count) { current -= segments.Count; }
        }
        else
        {
            //return -1 if the given segment is out of range.
            if (current < 0 || current >= segments.Count) { return -1; }
        }

        return current;
    }

    /// <summary>
    /// Samples the smoothed path. On the straight part of a segment the result lies on the segment
    /// itself. Within half the shorter neighbour's length of a joint, it blends between the two
    /// segments. The cache carries the segment index between calls to speed up the search.
    /// </summary>
    public void TransformAtDistanceAlong(float distanceAlong, ref DistanceAlongCache cache, out Vector3 position, out Quaternion orientation)
    {
        //initialse this path if it isn't initialised.
        if (!initialsed) { Initialise(); if (!initialsed) { position = cache.position = Vector3.zero; orientation = Quaternion.identity; return; } }
        //update our cache.
        cache.distanceAlong = distanceAlong;
        // Callers can read this value back to keep a looped distance wrapped.
        cache.normalisedDistanceAlong = NormaliseDistanceAlong(distanceAlong);
        //try to locate the right segment for this distance.
        cache.segment = SegmentIndexAtDistanceAlong(cache.normalisedDistanceAlong, cache.segment);
        //if we didn't find one, we reset the distance along cache
        if (cache.segment == -1)
        {
            //reset the cache, and request a segment again.
            cache.segment = SegmentIndexAtDistanceAlong(cache.normalisedDistanceAlong, cache.segment);
            //fail with an identity position and orientation.
            position = cache.position = Vector3.zero; orientation = Quaternion.identity; return;
        }
        //fetch the segment we found
        Segment segment = segments[cache.segment];

        //reset our quaternion
        orientation = Quaternion.identity;
        // Distance measured from the start of the segment found.
        float localDistanceAlong = cache.normalisedDistanceAlong - segment.StartDistanceAlong;
        //calculate where we are within the corner leading up to this segment
        float normalisedPositionWithinCorner = Mathfx.Linstep(cache.normalisedDistanceAlong, segment.StartDistanceAlong, segment.EndDistanceAlong);
        //we are closer to the previous segment
        if (normalisedPositionWithinCorner <= 0.5f)
        {
            // The first half of a segment blends with the previous segment.
            int previous = AdvanceSegment(cache.segment, -1);
            //there is no previous segment, meaning our segment is the start.
            if (previous == -1)
            {
                //the simple case, return immediately.
                position = segment.PositionAtDistanceAlong(localDistanceAlong);
                orientation = segment.StartRotation;
            }
            else
            {
                //fetch the previous segment data
                Segment prevSegment = segments[previous];

                // Half of the shorter of the two segments, so the corner zones of neighbouring
                // joints never overlap. For example, lengths 4 and 10 give 2.
                float previousSmoothingDist = Mathf.Min(segment.Length * 0.5f, prevSegment.Length * 0.5f);
                float currentSmoothingDist = previousSmoothingDist;

                //check if we've reached the outskirts of the previous corner, meaning we will have parts of our own segment in it too.
                if (localDistanceAlong > currentSmoothingDist)
                {
                    //we did not, resume like normal.
                    position = segment.PositionAtDistanceAlong(localDistanceAlong);
                    orientation = segment.OrientationAtDistanceAlong(localDistanceAlong);
                }
                else
                {
                    //we did, so we calculate the corner.

                    // remaining distance in the previous corner
                    float remainingDistance = localDistanceAlong;
                    // position along the corner between 0 and 1
                    float cornerPositionAlong = Mathfx.Linstep(remainingDistance, currentSmoothingDist, 0.0f) * 0.5f; // note the multiplication ;)
                    // calculate our corner between prev and cur.
                    float startCornerDistance = prevSegment.Length - previousSmoothingDist;

                    // prevPos samples this segment and curPos samples the previous one. At the
                    // joint the weight is 0.5: they are taken s/2 inside each segment and
                    // averaged. At distance s the weight is 0, which matches the straight part.
                    Vector3 prevPos = segment.PositionAtDistanceAlong(Mathf.Lerp(currentSmoothingDist, 0.0f, cornerPositionAlong));
                    Vector3 curPos = prevSegment.PositionAtDistanceAlong(Mathf.Lerp(prevSegment.Length, startCornerDistance, cornerPositionAlong));

                    Quaternion prevRot = segment.StartRotation;
                    Quaternion curRot = prevSegment.EndRotation;

                    position = Vector3.Lerp(prevPos, curPos, cornerPositionAlong);
                    // Weight at most 0.5, so the two sides meet halfway between the rotations
                    // exactly at the joint.
                    orientation = Quaternion.Slerp(prevRot, curRot, cornerPositionAlong);
                }
            }
        }
        //we are closer to the next segment
        else
        {
            // The second half of a segment blends with the next segment.
            int next = AdvanceSegment(cache.segment, 1);
            //we didn't find a next segment, meaning our segment is the end (or minor fuckup)
            if (next == -1)
            {
                //return immediately
                position = segment.PositionAtDistanceAlong(localDistanceAlong);
                orientation = segment.EndRotation;
            }
            else
            {
                Segment nextSegment = segments[next];

                float previousSmoothingDist = Mathf.Min(segment.Length * 0.5f, nextSegment.Length * 0.5f);
                // Where this segment's corner zone begins, measured from its start. For example,
                // length 10 followed by 4 gives smoothing 2 and a zone from 8 to 10.
                float currentSmoothingDist = segment.Length - previousSmoothingDist;

                //check if we've reached the outskirts of the next corner, meaning we will have parts of our own segment in it too.
                if (localDistanceAlong < currentSmoothingDist)
                {
                    //we did not, resume like normal.
                    position = segment.PositionAtDistanceAlong(localDistanceAlong);
                    orientation = segment.OrientationAtDistanceAlong(localDistanceAlong);
                }
                else
                {
                    //we did, so we calculate the corner.

                    // position along the corner between 0 and 1
                    float cornerPositionAlong = Mathfx.Linstep(localDistanceAlong - currentSmoothingDist, 0.0f, previousSmoothingDist) * 0.5f; // note the multiplication ;)

                    Vector3 prevPos = segment.PositionAtDistanceAlong(Mathf.Lerp(currentSmoothingDist, segment.Length, cornerPositionAlong));
                    Vector3 currPos = nextSegment.PositionAtDistanceAlong(Mathf.Lerp(0.0f, previousSmoothingDist, cornerPositionAlong));

                    Quaternion prevRot = segment.EndRotation;
                    Quaternion currRot = nextSegment.StartRotation;

                    position = Vector3.Lerp(prevPos, currPos, cornerPositionAlong);
                    orientation = Quaternion.Slerp(prevRot, currRot, cornerPositionAlong);
                }
            }
        }

        // ClosestDistanceAlong compares against this position to decide whether the cache is still
        // near.
        cache.position = position;
    }
    public void TransformAtDistanceAlong(float distanceAlong, ref DistanceAlongCache cache, out Vector3 position, out Quaternion orientation, ref BaseMetadata metadata)
    {
        TransformAtDistanceAlong(distanceAlong, ref cache, out position, out orientation);
        MetadataFromCache(cache, ref metadata);
    }

    /// <summary>
    /// Discards orientation. The cache is still updated.
    /// </summary>
    public Vector3 PositionAtDistanceAlong(float distance, ref DistanceAlongCache cache)
    {
        //init our out values
        Vector3 position = Vector3.zero;
        Quaternion orientation = Quaternion.identity;
        //test our position
        TransformAtDistanceAlong(distance, ref cache, out position, out orientation);
        //return our out values
        return position;
    }
    public Quaternion OientationAtDistanceAlong(float distance, ref DistanceAlongCache cache)
    {
        //init our out values
        Vector3 position = Vector3.zero;
        Quaternion orientation = Quaternion.identity;
        //test our position
        TransformAtDistanceAlong(distance, ref cache, out position, out orientation);
        //return our values
        return orientation;
    }
    public Vector3 PositionAtDistanceAlong(float distance, ref DistanceAlongCache cache, ref BaseMetadata metadata)
    {
        Vector3 position = PositionAtDistanceAlong(distance, ref cache);
        MetadataFromCache(cache, ref metadata);
        return position;
    }
    public Quaternion OientationAtDistanceAlong(float distance, ref DistanceAlongCache cache, ref BaseMetadata metadata)
    {
        Quaternion orientation = OientationAtDistanceAlong(distance, ref cache);
        MetadataFromCache(cache, ref metadata);
        return orientation;
    }

    /// <summary>
    /// Calculate the closest estimate of a distance for a given position.
    /// This function is fast, and returns a good enough estimate for building a cache.
    /// For a more accurate search, see ClosestDistanceAlongAccurate.
    /// </summary>
    public float ClosestDistanceAlong(Transform t, ref DistanceAlongCache cache, out Vector3 closestPosition)
    {
        return ClosestDistanceAlong(t.position, ref cache, out closestPosition);
    }
    /// <summary>
    /// Calculate the closest estimate of a distance for a given position.
    /// This function is fast, and returns a good enough estimate for building a cache.
    /// For a more accurate search, see ClosestDistanceAlongAccurate.
    /// </summary>
    public float ClosestDistanceAlong(Vector3 position, ref DistanceAlongCache cache, out Vector3 closestPosition)
    {
        //init our path if it wasn't yet.
        if (!initialsed) { Initialise(); if (!initialsed) { closestPosition = Vector3.zero; return 0.0f; } }

        int current = 0;
        int terminator = segments.Count;

        if (cache.Set)
        {
            //check how far away the given position is from our cache position.
            Vector3 vector = position - cache.position;
            //if it is closer than the reset threshold, we will use the cache as a starting point.
            float dist = vector.sqrMagnitude;
            // Squared comparison, so no square root is needed. A far position drops the cache and
            // searches every segment.
            if (dist > resetSearchThreshold * resetSearchThreshold)
            {
                cache.Reset();
            }
            else
            {
                //set our new starting point from the cache
                current = AdvanceSegment(cache.segment, -1);
                // An unlooped path has no segment before the first one, so the search starts at 0.
                if (current == -1) { current = 0; }
                // Only three segments are tested: the previous one, the cached one and the next.
                terminator = 3;
            }
        }

        float shortestSqrDist = float.MaxValue;
        float bestDistance = 0.0f;

        closestPosition = position;

        for (int i = 0; i < terminator; ++i)
        {
            Segment seg = segments[current];

            Vector3 segmentDir = seg.End - seg.Start;
            Vector3 aDir = position - seg.Start;

            // Clamped to the segment. A zero-length segment uses its start point.
            float normalisedPositionWithinSegment = segmentDir.sqrMagnitude > float.Epsilon ? Mathf.Clamp01(Mathfx.ScalarProjection(aDir, segmentDir)) : 0.0f;
            Vector3 cpOnLine = seg.Start + (segmentDir * normalisedPositionWithinSegment);
            Vector3 dirToCp = cpOnLine - position;

            float sqrDist = dirToCp.sqrMagnitude;
            if (sqrDist < shortestSqrDist)
            {
                shortestSqrDist = sqrDist;
                // Maps the fraction to path distance. For example, a segment spanning 3 to 7 at
                // fraction 0.25 gives 4.
                bestDistance = Mathf.Lerp(seg.StartDistanceAlong, seg.EndDistanceAlong, normalisedPositionWithinSegment);
                closestPosition = cpOnLine;
                cache.segment = current;
            }

            current = AdvanceSegment(current, 1);
            // An unlooped path stops after its last segment.
            if (current == -1) { break; }
        }
        cache.position = closestPosition;
        // The result already lies in [0, Length], so both fields take the same value.
        cache.distanceAlong = cache.normalisedDistanceAlong = bestDistance;
        return bestDistance;
    }
    public float ClosestDistanceAlong(Transform t, ref DistanceAlongCache cache, out Vector3 closestPosition, ref BaseMetadata metadata)
    {
        return ClosestDistanceAlong(t.position, ref cache, out closestPosition, ref metadata);
    }
    public float ClosestDistanceAlong(Vector3 position, ref DistanceAlongCache cache, out Vector3 closestPosition, ref BaseMetadata metadata)
    {
        float distance = ClosestDistanceAlong(position, ref cache, out closestPosition);
        MetadataFromCache(cache, ref metadata);
        return distance;
    }

    /// <summary>
    /// Calculates the closest estimate, and tries to get a more accurate estimate using a binary search.
    /// Will use the distance along cache, and build it if it doesn't exist.
    /// </summary>
    /// <param name="t">Transform to use if this version of the method was used.</param>
    /// <param name="iterations">Amount of iterations to try and get a better estimate.</param>
    /// <param name="cache">Used to store the result, <see cref="DistanceAlongCache"/>.</param>
    /// <param name="closestPosition">Position of the distance along result.</param>
    public float ClosestDistanceAlongAccurate(Transform t, int iterations, ref DistanceAlongCache cache, out Vector3 closestPosition)
    {
        return ClosestDistanceAlongAccurate(t.position, iterations, ref cache, out closestPosition);
    }
    /// <summary>
    /// Calculates the closest estimate, and tries to get a more accurate estimate using a binary search.
    /// Will use the distance along cache, and build it if it doesn't exist.
    /// </summary>
    /// <param name="position">Position to use if this version of the method was used.</param>
    /// <param name="iterations">Amount of iterations to try and get a better estimate.</param>
    /// <param name="cache">Used to store the result, <see cref="DistanceAlongCache"/>.</param>
    /// <param name="closestPosition">Position of the distance along result.</param>
    public float ClosestDistanceAlongAccurate(Vector3 position, int iterations, ref DistanceAlongCache cache, out Vector3 closestPosition)
    {
        // The coarse pass must run first: it sets cache.segment, which the binary search refines.
        // Its closestPosition is overwritten.
        ClosestDistanceAlong(position, ref cache, out closestPosition);
        return BinarySearchInSegment(iterations, position, ref cache, out closestPosition);
    }

    public float ClosestDistanceAlongAccurate(Transform t, int iterations, ref DistanceAlongCache cache, out Vector3 closestPosition, ref BaseMetadata metadata)
    {
        return ClosestDistanceAlongAccurate(t.position, iterations, ref cache, out closestPosition, ref metadata);
    }
    public float ClosestDistanceAlongAccurate(Vector3 position, int iterations, ref DistanceAlongCache cache, out Vector3 closestPosition, ref BaseMetadata metadata)
    {
        float distance = ClosestDistanceAlongAccurate(position, iterations, ref cache, out closestPosition);
        MetadataFromCache(cache, ref metadata);
        return distance;
    }

    /// <summary>
    /// cache.segment must index the current segments. Metadata is read at the distance local to
    /// that segment.
    /// </summary>
    public void MetadataFromCache(DistanceAlongCache cache, ref BaseMetadata metadata)
    {
        if (cache.Set)
        {
            Segment seg = segments[cache.segment];
            float localDistance = cache.normalisedDistanceAlong - seg.StartDistanceAlong;
            seg.MetadataAtDistanceAlong(localDistance, ref metadata);
        }
    }

    /// <summary>
    /// Returns the signed distance between two distances in this path.
    /// A negative value means you are going backwards.
    /// </summary>
    /// <param name="current">The current position.</param>
    /// <param name="previous">The previous position.</param>
    public float SignedDistanceBetween(float current, float previous)
    {
        //see the mathematics for an explanation of this.
        float distance = (current - previous) % Length;
        // C# % keeps the sign of the dividend. Adding 1.5 * Length makes the value positive, and
        // the result lands in [-Length/2, Length/2). For example, Length 10, current 1 and
        // previous 9 give -8, then 7, then 7, then 2: two units forward across the wrap.
        distance += Length * 1.5f;
        distance %= Length;
        distance -= Length * 0.5f;
        return distance;
    }

    public void OnDrawGizmos()
    {
        //init our path if it wasn't yet.
        if (!initialsed || segments.Count == 0) { Initialise(); }

        //fail if we have no segments
        if (segments.Count == 0) { return; }

        // Red draws the raw segments, green marks their midpoints, yellow draws the smoothed path
        // and magenta shows the up direction.
        Gizmos.color = Color.red;

        //draw our path's segments
        for (int i = 0; i < segments.Count; ++i)
        {
            Segment s = segments[i];
            Gizmos.color = Color.red;
            Gizmos.DrawLine(s.Start, s.End);

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(Vector3.Lerp(s.Start, s.End, 0.5f), 0.5f);
        }

        //declare some variables for drawing the smoothed sub path.
        DistanceAlongCache cache = new DistanceAlongCache();
        // For example, Length 50 with 10 subdivisions samples every 5 units.
        float distEach = Length / gizmoSubdivisions;

        //get the start position of our metadata.
        Vector3 previous = PositionAtDistanceAlong(0.0f, ref cache);
        BaseMetadata laststartmetadata = null;
        Segment firstsegment = segments[0];
        if (firstsegment.StartMetaData != null)
        {
            System.Type metatype = firstsegment.StartMetaData.GetType();
            // A fresh instance of the first segment's start metadata type is filled for each
            // sample. Metadata is drawn only if that segment has start metadata.
            laststartmetadata = System.Activator.CreateInstance(metatype) as BaseMetadata;
        }

        //draw our smootheh path
        for (int i = 0; i < gizmoSubdivisions; ++i)
        {
            //calculate our points
            float d = ((i + 1) * distEach);
            Vector3 p = Vector3.zero;
            Quaternion q = Quaternion.identity;
            TransformAtDistanceAlong(d, ref cache, out p, out q);
            //draw a line between new and last points
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(previous, p);
            //draw a vector direction
            Gizmos.color = Color.magenta;
            // The line is 10 units long, along the sampled orientation's up axis.
            Gizmos.DrawLine(p, p + (q * Vector3.up * 10));
            //show metadata
            if (laststartmetadata != null)
            {
                MetadataFromCache(cache, ref laststartmetadata);
                laststartmetadata.DrawGizmos(previous, p, q);
            }
            //update previous position
            previous = p;
        }
    }

    /// <summary>
    /// Halves a distance range inside the cached segment, keeping the endpoint nearer to position.
    /// Samples the smoothed path, so the estimate moves toward the curve. With zero iterations the
    /// result is 0 and closestPosition is zero.
    /// </summary>
    float BinarySearchInSegment(int iterations, Vector3 position, ref DistanceAlongCache cache, out Vector3 closestPosition)
    {
        closestPosition = Vector3.zero;

        Segment seg = segments[cache.segment];
        float start = seg.StartDistanceAlong;
        float end = seg.EndDistanceAlong;

        float shortestSqrDist = float.MaxValue;
        float bestDistance = 0.0f;

        for (int i = 0; i < iterations; ++i)
        {
            Vector3 cStart = PositionAtDistanceAlong(start, ref cache);
            Vector3 cEnd = PositionAtDistanceAlong(end, ref cache);

            float dStart = (position - cStart).sqrMagnitude;
            float dEnd = (position - cEnd).sqrMagnitude;

            // For example, a range from 0 to 8 whose start is nearer becomes 0 to 4.
            if (dStart < dEnd)
            {
                shortestSqrDist = dStart;
                closestPosition = cStart;
                bestDistance = start;
                // No halving on the last pass, so start and end still match cStart and cEnd for
                // the final interpolation.
                if (i < iterations - 1)
                {
                    end = Mathf.Lerp(start, end, 0.5f);
                }
            }
            else
            {
                shortestSqrDist = dEnd;
                closestPosition = cEnd;
                bestDistance = end;
                if (i < iterations - 1)
                {
                    start = Mathf.Lerp(start, end, 0.5f);
                }
            }

            if (i == (iterations - 1))
            {
                // The final estimate interpolates between the last two sampled endpoints by the
                // projection fraction.
                float fraction = Mathfx.ScalarProjection(position, cStart, cEnd);
                bestDistance = Mathf.Lerp(start, end, fraction);
                closestPosition = Vector3.Lerp(cStart, cEnd, fraction);
            }
        }

        cache.distanceAlong = bestDistance;
        cache.normalisedDistanceAlong = NormaliseDistanceAlong(cache.distanceAlong);
        cache.position = closestPosition;

        return bestDistance;
    }
}
