/*
 * Editor context-menu actions that multiply or divide the tarmac widths of every TrackPathMetadata
 * under this object by scale; grass widths are not touched. The scaled flag lets the two actions
 * only alternate, so reverting restores the widths as long as scale is unchanged in between.
 */
using UnityEngine;

[AddComponentMenu("Racer/Track/Scale Width")]
public class ScaleTrackWidth : MonoBehaviour
{
	public bool scaled = false;
	public float scale = 0.9f;

	[ContextMenu("Apply Scaling")]
	public void ApplyScaling()
	{
		if(!scaled)
		{
			TrackPathMetadata[] metadata = GetComponentsInChildren<TrackPathMetadata>();
			Debug.Log("Total metadata: " + metadata.Length);
			foreach(TrackPathMetadata found in metadata)
			{
				found.data.tarmacBounds.min *= scale;
				found.data.tarmacBounds.max *= scale;
			}
			scaled = true;
		}
	}
	
	[ContextMenu("Revert Scaling")]
	public void RevertScaling()
	{
		if(scaled)
		{
			TrackPathMetadata[] metadata = GetComponentsInChildren<TrackPathMetadata>();
			Debug.Log("Total metadata: " + metadata.Length);
			foreach(TrackPathMetadata found in metadata)
			{
				found.data.tarmacBounds.min /= scale;
				found.data.tarmacBounds.max /= scale;
			}
			scaled = false;
		}
	}
}
