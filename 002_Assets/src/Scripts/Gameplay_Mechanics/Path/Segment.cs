// One stretch of a SmoothedPath between two control points.
using UnityEngine;

namespace Melrera.Path
{
    // A straight stretch: SmoothedPath finds the closest point on the chord Start-End and rounds the corners between
    // stretches itself (a quadratic Bezier through each control point), so the stretch must be the straight line.
    public class Segment
    {
        public Vector3 Start { get; private set; }
        public Vector3 End { get; private set; }
        public Quaternion StartRotation { get; private set; }
        public Quaternion EndRotation { get; private set; }
        public BaseMetadata StartMetaData { get; private set; }
        public float Length { get; private set; }
        public float StartDistanceAlong { get; private set; }

        public float EndDistanceAlong
        {
            get { return StartDistanceAlong + Length; }
        }

        BaseMetadata endMetaData;

        public Segment(Transform start, Transform end, float startDistanceAlong)
        {
            Start = start.position;
            End = end.position;
            StartRotation = start.rotation;
            EndRotation = end.rotation;
            StartMetaData = MetadataOf(start);
            endMetaData = MetadataOf(end);
            Length = Vector3.Distance(Start, End);
            StartDistanceAlong = startDistanceAlong;
        }

        public Vector3 PositionAtDistanceAlong(float localDistance)
        {
            return Vector3.Lerp(Start, End, Fraction(localDistance));
        }

        public Quaternion OrientationAtDistanceAlong(float localDistance)
        {
            return Quaternion.Slerp(StartRotation, EndRotation, Fraction(localDistance));
        }

        public void MetadataAtDistanceAlong(float localDistance, ref BaseMetadata metadata)
        {
            if (StartMetaData != null && endMetaData != null)
                StartMetaData.InterpolateTo(endMetaData, Fraction(localDistance), ref metadata);
        }

        float Fraction(float localDistance)
        {
            return Length > 0.0f ? Mathf.Clamp01(localDistance / Length) : 0.0f;
        }

        static BaseMetadata MetadataOf(Transform point)
        {
            PathMetadataContainer container = point.GetComponent<PathMetadataContainer>();
            return container != null ? container.Metadata : null;
        }
    }
}
