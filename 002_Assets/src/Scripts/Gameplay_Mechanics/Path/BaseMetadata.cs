// Data a path's control points carry, interpolated along the path.
using System;

using UnityEngine;

namespace Melrera.Path
{
    [Serializable]
    public abstract class BaseMetadata
    {
        public abstract void InterpolateTo(BaseMetadata target, float t, ref BaseMetadata output);
        public abstract void Reverse();
        public abstract void DrawGizmos(Vector3 previousPosition, Vector3 currentPosition, Quaternion currentOrientation);
    }
}
