/*
 * Shares a fixed set of AudioHandles among all sounds. Awake maps every clip to its category and
 * queues all handles as free. Play takes a handle from the queue, starts the clip at the
 * category's volume and returns the handle to the queue when OnClipFinished fires. Callers get a
 * Handle wrapper that lets go of the AudioHandle once the clip ends.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Racer/Audio/Pool")]
public class AudioPool : MonoBehaviour
{
	[System.Serializable]
	public class Category
	{
		public string			name = string.Empty;
		public Melrera.PlayerPrefsFloat	volumeControl;
		public AudioClip[]		clips;
	}

	public Melrera.PlayerPrefsFloat masterVolume;
	public Category[]			categories;
	public AudioHandle[]		handles;
	
	private Queue<AudioHandle>	availableHandles;
	/// <summary>
	/// Each clip may appear in one category only; Dictionary.Add throws on a repeated clip.
	/// </summary>
	private Dictionary<AudioClip, Category> categoryLookup = new Dictionary<AudioClip, Category>();
    #region Singleton
    private static AudioPool instance = null;
    public static AudioPool Instance { get { return instance; } }
    #endregion

	/// <summary>
	/// Caller-side view of a playing handle. Valid turns false once the clip finishes and the
	/// reference is cleared.
	/// </summary>
	public class Handle
	{
		private AudioHandle		handle;
		
		public Handle(AudioHandle h)
		{
			this.handle = h;
			this.handle.OnClipFinished += () => { this.handle = null; };
		}
		
		public bool Valid
		{
			get { return this.handle != null; }
		}
		
	    public bool Looped
	    {
	        get { return this.handle.Looped; }
	        set { this.handle.Looped = value; }
	    }
	    public bool BypassEffects
	    {
	        get { return this.handle.BypassEffects; }
	        set { this.handle.BypassEffects = value; }
	    }
	    public float Pitch
	    {
	        get { return this.handle.Pitch; }
	        set { this.handle.Pitch = value; }
	    }
	    public int Priority
	    {
	        get { return this.handle.Priority; }
	        set { this.handle.Priority = value; }
	    }
	    public float Volume
	    {
	        get { return this.handle.VolumeScale; }
	        set { this.handle.VolumeScale = value; }
	    }
	    
	    public float MinDistance
	    {
	        get { return this.handle.MinDistance; }
	        set { this.handle.MinDistance = value; }
	    }
	    public float MaxDistance
	    {
	        get { return this.handle.MaxDistance; }
	        set { this.handle.MaxDistance = value; }
	    }

	    public string DebugData
	    {
	        get { return this.handle == null ? "NULL HANDLE" : this.handle.DebugData; }
	    }
	    
	    public void AddOnFinishedListener(AudioHandle.ClipFinished callback)
	    {
	    	this.handle.OnClipFinished += callback;
	    }
	    
	    public void Stop()
	    {
	    	if (this.handle != null)
	    		this.handle.Stop();
	    }
	}
	
	/// <summary>
	/// Editor Reset hook that collects every AudioHandle below this object.
	/// </summary>
	public void Reset()
	{
		this.handles = GetComponentsInChildren<AudioHandle>();
	}
	
	public void Awake()
	{
		foreach (var category in this.categories)
			foreach (var clip in category.clips)
				this.categoryLookup.Add(clip, category);
		
		foreach (var handle in handles)
			handle.MasterVolume = this.masterVolume;
			
		this.availableHandles = new Queue<AudioHandle>(this.handles);
		
		// Instance is set last; callers using it before this Awake get null.
		instance = this;
	}
	
	/// <summary>
	/// Returns null, leaving the queue untouched, when no handle is free or the clip belongs to no
	/// category.
	/// </summary>
	public Handle Play(AudioClip clip, Transform location)
	{
		if (this.availableHandles.Count > 0)
		{
			Category cat = null;
			if (this.categoryLookup.TryGetValue(clip, out cat))
			{
				AudioHandle handle = this.availableHandles.Dequeue();
				handle.Play(clip, cat.volumeControl, location);
				// Subscribing after Play still works, because the handle's coroutine waits a frame
				// before it can finish.
				handle.OnClipFinished += () => { this.EnqueueHandle(handle); };
				return new Handle(handle);
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Plays at a fixed point through a temporary object, destroyed when the clip finishes or right
	/// away if nothing played.
	/// </summary>
	public Handle Play(AudioClip clip, Vector3 position)
	{
		GameObject location = new GameObject("temp_location");
		location.transform.position = position;
		
		Handle handle = Play(clip, location.transform);
		if (handle != null)
			handle.AddOnFinishedListener(()=>{ Destroy(location); });
		else
			Destroy(location);
		
		return handle;
	}
	
	public Handle Play(AudioClip clip)
	{
		// Null selects the Transform overload, so the handle sits at its parent's origin.
		return Play(clip, null);
	}
	
	private void EnqueueHandle(AudioHandle handle)
	{
		this.availableHandles.Enqueue(handle);
	}
}
