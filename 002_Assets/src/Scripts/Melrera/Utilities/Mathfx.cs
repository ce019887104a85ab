// The Unify-wiki Mathfx helpers as this project extended them.
using System;
using UnityEngine;

public static class Mathfx
{
	[Serializable]
	public class Range
	{
		public float min;
		public float max;

		public Range(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	public static float Linstep(float value, float min, float max)
	{
		// A zero-width range acts as a step at min instead of dividing by zero: Linstep(2, 2, 2)
		// gives 1, Linstep(1, 2, 2) gives 0.
		if (min == max) { return value < min ? 0f : 1f; }
		return Mathf.Clamp01((value - min) / (max - min));
	}

	public static float SmoothStep(float x, float min, float max)
	{
		float t = Linstep(x, min, max);
		// 3t² - 2t³ has zero slope at both ends; t = 0.5 gives 0.5, t = 0.25 gives 0.15625.
		return t * t * (3f - 2f * t);
	}

	public static float Lerp(float start, float end, float value)
	{
		// Unlike Mathf.Lerp, value is not clamped, so values outside 0..1 extrapolate past start
		// or end.
		return (1f - value) * start + value * end;
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T t = a;
		a = b;
		b = t;
	}

	public static bool IsWithinRange(float value, float min, float max)
	{
		return value >= min && value <= max;
	}

	// Both projections give the fraction along b (or along the line).
	public static float ScalarProjection(Vector3 a, Vector3 b)
	{
		return Vector3.Dot(a, b) / b.sqrMagnitude;
	}

	public static float ScalarProjection(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
	{
		Vector3 line = lineEnd - lineStart;
		float sqr = line.sqrMagnitude;
		return sqr > 0f ? Vector3.Dot(point - lineStart, line) / sqr : 0f;
	}

	public static float Wrap(float value, float min, float max)
	{
		float range = max - min;
		// Takes off whole ranges so the result lands in [min, max): Wrap(370, 0, 360) is 10,
		// Wrap(-10, 0, 360) is 350.
		return value - Mathf.Floor((value - min) / range) * range;
	}
}
