// Where a query last landed on a SmoothedPath, so the next search starts there.
using System;

using UnityEngine;

namespace Melrera.Path
{
    [Serializable]
    public class DistanceAlongCache
    {
        public float distanceAlong = 0.0f;
        public float normalisedDistanceAlong = 0.0f;
        public int segment = -1;
        public Vector3 position = Vector3.zero;

        public bool Set
        {
            get { return segment >= 0; }
        }

        public void Reset()
        {
            distanceAlong = normalisedDistanceAlong = 0.0f;
            segment = -1;
            position = Vector3.zero;
        }

        public DistanceAlongCache Clone()
        {
            return (DistanceAlongCache)MemberwiseClone();
        }
    }
}
