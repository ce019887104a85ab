// t.Lerp(from, to): Mathf.Lerp with t as the receiver.
using UnityEngine;

public static class FloatExtensions
{
	public static float Lerp(this float t, float from, float to)
	{
		// Mathf.Lerp clamps t, so 1.5f.Lerp(0, 10) gives 10.
		return Mathf.Lerp(from, to, t);
	}
}
