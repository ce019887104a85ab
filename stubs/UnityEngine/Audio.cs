// Stand-in for UnityEngine's audio (Unity is not on this machine): no sound; a source plays for its clip's length in real time.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, minDistance = 1, maxDistance = 500;
		public bool loop, bypassEffects;
		public int priority = 128;
		bool on;
		float started;

		public bool isPlaying
		{
			get { return on && clip != null && (loop || (Time.realtimeSinceStartup - started) * Math.Abs(pitch) < clip.length); }
		}

		public void Play() { on = true; started = Time.realtimeSinceStartup; }
		public void Stop() { on = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}
