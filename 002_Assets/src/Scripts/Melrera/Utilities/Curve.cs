// A tunable response curve (speed -> torque, steering, rpm, boost, ...).
using System;
using UnityEngine;

namespace Melrera
{
	// Maps x in xAxis to y in yAxis; keys (at least two) are normalised y values at evenly spaced x, joined by lines.
	[Serializable]
	public class Curve
	{
		public Mathfx.Range xAxis = new Mathfx.Range(0f, 1f);
		public Mathfx.Range yAxis = new Mathfx.Range(0f, 1f);
		public float[] keys = { 0f, 1f };

		public float Evaluate(float x)
		{
			float k = Mathfx.Linstep(x, xAxis.min, xAxis.max) * (keys.Length - 1);
			int i = Mathf.Min((int)k, keys.Length - 2);
			return Mathf.Lerp(yAxis.min, yAxis.max, Mathf.Lerp(keys[i], keys[i + 1], k - i));
		}
	}
}
