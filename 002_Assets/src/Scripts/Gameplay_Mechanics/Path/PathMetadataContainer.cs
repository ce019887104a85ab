// The component on a path control point that holds its metadata.
using UnityEngine;

using Melrera.Path;

public abstract class PathMetadataContainer : MonoBehaviour
{
    public abstract BaseMetadata Metadata { get; }
}
