/*
 * Path metadata giving tarmac and grass widths on each side of the racing line: min for the left
 * side and max for the right. The path system interpolates it between points, reverses it by
 * swapping sides, and draws it as gizmo lines.
 */
using UnityEngine;
using System;

[AddComponentMenu("Racer/Track/Metadata")]
public class TrackPathMetadata : PathMetadataContainer
{
	[Serializable]
	public class Data : Melrera.Path.BaseMetadata
	{
		/// <summary>
		/// The grass widths run outward from the tarmac edge, not from the racing line.
		/// </summary>
		public Mathfx.Range tarmacBounds = new Mathfx.Range(5, 5);
		public Mathfx.Range grassBounds = new Mathfx.Range(10, 10);
		
		public override void InterpolateTo(Melrera.Path.BaseMetadata target, float t, ref Melrera.Path.BaseMetadata output)
		{
			// Both output and target are cast to Data, and the blended values are written into
			// output.
			Data realOutput = output as Data;
			Data realTarget = target as Data;
			
			realOutput.tarmacBounds.min = Mathf.Lerp(tarmacBounds.min, realTarget.tarmacBounds.min, t);
			realOutput.tarmacBounds.max = Mathf.Lerp(tarmacBounds.max, realTarget.tarmacBounds.max, t);
			realOutput.grassBounds.min = Mathf.Lerp(grassBounds.min, realTarget.grassBounds.min, t);
			realOutput.grassBounds.max = Mathf.Lerp(grassBounds.max, realTarget.grassBounds.max, t);
		}

		public override void Reverse()
		{
			// Reversing the path direction swaps left and right.
			Mathfx.Swap(ref tarmacBounds.min, ref tarmacBounds.max);
			Mathfx.Swap(ref grassBounds.min, ref grassBounds.max);
		}

		public override void DrawGizmos(Vector3 previousPosition, Vector3 currentPosition, Quaternion currentOrientation)
		{
			Vector3 between = currentPosition - previousPosition;
			Quaternion orientation = Quaternion.LookRotation(between, Vector3.up);
			Vector3 right = orientation * Vector3.right;
			
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(currentPosition - right * tarmacBounds.min, currentPosition + right * tarmacBounds.max);
			
			Gizmos.color = Color.green;
			Gizmos.DrawLine(currentPosition - right * tarmacBounds.min, currentPosition - right * (grassBounds.min + tarmacBounds.min));
			Gizmos.DrawLine(currentPosition + right * tarmacBounds.max, currentPosition + right * (grassBounds.max + tarmacBounds.max));
		}

		public override string ToString()
		{
			return "{ tarmac : [ " + tarmacBounds.min + ", " + tarmacBounds.max + " ], grass : [ " + grassBounds.min + ", " + grassBounds.max + " ] }";
		}
	}
	
	public Data data;
	
	public override Melrera.Path.BaseMetadata Metadata
	{
		get { return data; }
	}
}
