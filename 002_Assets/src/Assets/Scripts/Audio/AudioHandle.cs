/*
 * Plays one clip on a single AudioSource and keeps its volume and position in step until the clip
 * ends. Awake records the source's starting settings, and each Play restores them before starting
 * the clip, so changes made through the properties last for that play only. A per-frame coroutine
 * follows the given transform and recomputes the volume from the category, master and per-handle
 * scales. On finish it raises OnClipFinished and then drops all its listeners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Racer/Audio/Handle")]
public class AudioHandle : MonoBehaviour
{
	public delegate void ClipFinished();
	public event ClipFinished OnClipFinished;
	
	[SerializeField] private AudioSource			source;

	/// <summary>
	/// Snapshot of the source settings that each Play restores.
	/// </summary>
	private class DefaultValues
	{
		private bool			bypassEffects = false;
		private bool			loop = false;
		private float			pitch = 0.0f;
		private int				priority = 128;
		private Mathfx.Range	range = new Mathfx.Range(1.0f, 500.0f);
		
		public DefaultValues(AudioSource source)
		{
			this.bypassEffects = source.bypassEffects;
			this.loop = source.loop;
			this.priority = source.priority;
			this.pitch = source.pitch;
			this.range.min = source.minDistance;
			this.range.max = source.maxDistance;
		}
		
		public void Reset(AudioSource source)
		{
			source.bypassEffects = this.bypassEffects;
			source.loop = this.loop;
			source.priority = this.priority;
			source.pitch = this.pitch;
			source.minDistance = this.range.min;
			source.maxDistance = this.range.max;
		}
	}
	
	private DefaultValues	defaults;
	private Transform		location;
	private Melrera.PlayerPrefsFloat	masterVolume;
	private Melrera.PlayerPrefsFloat	categoryVolume;
	private bool			stopped;
	private bool			playing;
	
    public bool Looped
    {
        get { return source.loop; }
        set { this.source.loop = value; }
    }
    public bool BypassEffects
    {
        get { return this.source.bypassEffects; }
        set { source.bypassEffects = value; }
    }
    public float Pitch
    {
        get { return this.source.pitch; }
        set { this.source.pitch = value; }
    }
    public int Priority
    {
        get { return this.source.priority; }
        set { this.source.priority = value; }
    }
    public Melrera.PlayerPrefsFloat MasterVolume
    {
        get { return this.masterVolume; }
        set { this.masterVolume = value; }
    }
    
    /// <summary>
    /// Per-play scale on top of the category and master volumes, clamped to 0..1 and reset to 1 by
    /// Play.
    /// </summary>
    private float			volume = 1f;
    public float VolumeScale
    {
        get { return this.volume; }
        set { this.volume = Mathf.Clamp01(value); }
    }
    
    public float MinDistance
    {
        get { return this.source.minDistance; }
        set { this.source.minDistance = value; }
    }
    public float MaxDistance
    {
        get { return this.source.maxDistance; }
        set { this.source.maxDistance = value; }
    }
    
    public string DebugData
    {
        get
        {
            string str = this.name;
            str += " : " + this.source.clip.name;
            str += " : " + this.categoryVolume.keyname;
            str += " : " + this.categoryVolume.Value;
            str += " : " + this.source.isPlaying;
            str += " : " + this.source.volume;
            str += " : " + this.source.pitch;
            str += " : " + this.source.priority;
            str += " : " + this.source.loop;
            str += " : " + this.VolumeScale;
            str += " : " + this.masterVolume.Value;
            str += " : " + this.playing;
            return str;
        }
    }
	
	/// <summary>
	/// Editor Reset hook: points source at the AudioSource on this object.
	/// </summary>
	public void Reset()
	{
        this.source = this.audio;
	}
	
	public void Awake()
	{
        this.defaults = new DefaultValues(this.source);
	}
	
	/// <summary>
	/// Needs Awake to have run and MasterVolume to be set, since both are read here. Without a
	/// location the handle returns to its parent's origin.
	/// </summary>
	public void Play(AudioClip clip, Melrera.PlayerPrefsFloat volume, Transform location)
	{
        this.defaults.Reset(this.source);
		this.volume = 1f;
		this.stopped = false;
		this.categoryVolume = volume;
		this.source.clip = clip;
		this.source.volume = this.categoryVolume.Value * this.masterVolume.Value;
		this.source.Play();
		
		this.location = location;
		if (location != null)
			base.transform.position = location.position;
		else
			base.transform.localPosition = Vector3.zero;
			
		StartCoroutine(Playing());
	}
	
	public void Stop()
	{
		this.source.Stop();
		this.stopped = true;
	}
	
	/// <summary>
	/// Waits one frame before starting, then runs once per frame.
	/// </summary>
	private IEnumerator Playing()
	{
		yield return null;
		this.playing = true;
		while (this.playing)
		{
			if (this.location != null)
				base.transform.position = this.location.position;
				
			float newVolume = this.categoryVolume.Value * this.masterVolume.Value * this.VolumeScale;
			// Writes to the source only on a real change.
			if (!Mathf.Approximately(newVolume, this.source.volume))
				this.source.volume = newVolume;
			
			// Stop ends the loop on the next frame; a non-looping clip ends it once the source
			// stops playing.
			this.playing = !this.stopped;
			if (this.playing && !this.source.isPlaying)
			{
				// A looping clip should not stop on its own; if it does, the error is logged and
				// the clip restarted.
				if (this.Looped)
				{
					Debug.LogError("AUDIO HANDLE: Sanity Check failed.\nClip: " + this.source.clip.name);
					this.source.Play();
				}
				else
					this.playing = false;
			}
			
			yield return null;
		}
		
		if (OnClipFinished != null)
			OnClipFinished();
		
		// Clearing the event lets the pool hand this handle out again without old listeners firing
		// on the next clip.
		this.OnClipFinished = null;
	}
}
