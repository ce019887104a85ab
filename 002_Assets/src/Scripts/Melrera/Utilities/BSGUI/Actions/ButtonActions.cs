/*
 * Four button reactions, each listening to BSGUIButton.changed: set objects active, play sounds,
 * load a scene, or flip objects' active state. The button raises changed only for a press, or for
 * a release that ends while the button is still selected. Only those two action values can ever
 * match. Each component subscribes on enable and unsubscribes on disable.
 */
using Melrera;
using UnityEngine;
[RequireComponent(typeof(BSGUIButton))]
[AddComponentMenu("Melrera/BSGUI/Actions/Button/Activate")]
public class ActivateOnButtonAction : MonoBehaviour
{
	/// <summary>
	/// Must be pressed or released to ever fire.
	/// </summary>
	public ClickedEvent action;
	public BSGUIButton button;
	public GameObject[] objects;
	public bool recursive;
	public bool activate = true;
	public void Reset()
	{
		button = GetComponent<BSGUIButton>();
	}
	public void OnEnable()
	{
		button.changed += HandleButtonchanged;
	}
	public void OnDisable()
	{
		button.changed -= HandleButtonchanged;
	}
	void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == action)
		{
			DoActivation();
		}
	}
	void DoActivation()
	{
		foreach(GameObject g in objects)
		{
			if(recursive)
			{
				g.SetActiveRecursively(activate);
			}
			else
			{
				g.active = activate;
			}
		}
	}
}
/// <summary>
/// Calls Play on each listed PlayOneShot when the button reports the chosen event type.
/// </summary>
[RequireComponent(typeof(BSGUIButton))]
[AddComponentMenu("Melrera/BSGUI/Actions/Button/Play Sound")]
public class PlayOneShotOnButton : MonoBehaviour
{
	public ClickedEvent action;
	public BSGUIButton button;
	public PlayOneShot[] objects;
	public void Reset()
	{
		button = GetComponent<BSGUIButton>();
	}
	public void OnEnable()
	{
		button.changed += HandleButtonchanged;
	}
	public void OnDisable()
	{
		button.changed -= HandleButtonchanged;
	}
	void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == action)
		{
			DoActivation();
		}
	}
	void DoActivation()
	{
		foreach(PlayOneShot p in objects)
		{
			p.Play();
		}
	}
}
/// <summary>
/// Loads the named level when the button reports the chosen event type.
/// </summary>
[AddComponentMenu("Melrera/BSGUI/Actions/Button/Switch Scene")]
[RequireComponent(typeof(BSGUIButton))]
public class SwitchSceneOnButtonAction : MonoBehaviour
{
	public ClickedEvent action;
	public BSGUIButton button;
	public string scene = string.Empty;
	public void Reset()
	{
		button = GetComponent<BSGUIButton>();
	}
	public void OnEnable()
	{
		button.changed += HandleButtonchanged;
	}
	public void OnDisable()
	{
		button.changed -= HandleButtonchanged;
	}
	void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == action)
		{
			// Loads by scene name, so the string must match a level in the build.
			Application.LoadLevel(scene);
		}
	}
}
/// <summary>
/// Flips each listed object's active state when the button reports the chosen event type.
/// </summary>
[RequireComponent(typeof(BSGUIButton))]
[AddComponentMenu("Melrera/BSGUI/Actions/Button/Toggle Active")]
public class ToggleActiveOnButtonAction : MonoBehaviour
{
	public ClickedEvent action;
	public BSGUIButton button;
	public GameObject[] objects;
	public bool recursive;
	public void Reset()
	{
		button = GetComponent<BSGUIButton>();
	}
	public void OnEnable()
	{
		button.changed += HandleButtonchanged;
	}
	public void OnDisable()
	{
		button.changed -= HandleButtonchanged;
	}
	void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == action)
		{
			DoToggle();
		}
	}
	void DoToggle()
	{
		foreach(GameObject g in objects)
		{
			if(recursive)
			{
				// Every child is set to the opposite of the root's own flag, so children with
				// mixed states all end up the same.
				g.SetActiveRecursively(!g.active);
			}
			else
			{
				g.active = !g.active;
			}
		}
	}
}
