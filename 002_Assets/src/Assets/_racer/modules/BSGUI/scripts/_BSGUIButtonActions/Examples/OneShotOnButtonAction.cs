using UnityEngine;

/// <summary>
/// One shot on button action.
/// </summary>
[AddComponentMenu("Racer/BSGUI/Actions/Button/One Shot")]
public class OneShotOnButtonAction : MonoBehaviour 
{
	/// <summary>
	/// No RequireComponent, so button must be on this object for Reset to find it, or be assigned
	/// by hand.
	/// </summary>
	public BSGUIButton button;
	public AudioClip clip;
	public float volume = 1;

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset()
	{
		button = GetComponent<BSGUIButton>();
	}
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	public void OnEnable()
	{
		button.changed += HandleButtonchanged;
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	public void OnDisable()
	{
		button.changed -= HandleButtonchanged;
	}

	/// <summary>
	/// Handles the buttonchanged.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='touch'>
	/// Touch.
	/// </param>
	/// <param name='hitPoint'>
	/// Hit point.
	/// </param>
	/// <param name='type'>
	/// Type.
	/// </param>
	void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		// Play may return null, and the volume is then not applied; the clip is only triggered on
		// release.
		if(type == ClickedEvent.released)
		{
			AudioPool.Handle h = AudioPool.Instance.Play(clip);
			if(h != null)
				h.Volume = volume;
		}
	}
}
