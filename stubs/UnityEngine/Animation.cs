// Stand-in for UnityEngine's legacy Animation (Unity is not on this machine): no output; clips are names with a length the scene gives, run on Time.time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum AnimationPlayMode { Stop = 0 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	[Serializable]
	public class AnimationState : TrackedReference
	{
		public string name;
		public float length;
		public int layer;
		public AnimationBlendMode blendMode;
		float t0, start;
		bool on;

		float Now { get { return on ? t0 + Time.time - start : t0; } }
		/// <summary>
		/// Every clip here plays once: when its time reaches the clip's length it stops and its
		/// time goes back to 0. Unity does this only for the Once wrap mode and can loop a clip,
		/// but this stub has no wrap modes.
		/// </summary>
		void Settle() { if (on && Now >= length) { on = false; t0 = 0; } }

		public float time
		{
			get { Settle(); return Now; }
			set { t0 = value; start = Time.time; }
		}

		public bool enabled
		{
			get { Settle(); return on; }
			set { t0 = time; start = Time.time; on = value; }
		}
	}

	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public void AddClip(string name, float length) { states.Add(new AnimationState { name = name, length = length }); }
		public void Stop() { foreach (AnimationState s in states) Halt(s); }
		static void Halt(AnimationState s) { s.enabled = false; s.time = 0; }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, AnimationPlayMode mode) { return Play(animation); }

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) Halt(o);
			if (!s.enabled) { s.time = 0; s.enabled = true; }
			return true;
		}
	}
}
