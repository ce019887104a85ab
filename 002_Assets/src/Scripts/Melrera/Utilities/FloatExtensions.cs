// t.Lerp(from, to) as IntelligentAI calls it.
using UnityEngine;

public static class FloatExtensions
{
	public static float Lerp(this float t, float from, float to)
	{
		return Mathf.Lerp(from, to, t);
	}
}
