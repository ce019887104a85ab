/*
 * A touch button built on Clickable. A press selects it and raises changed. While the press is
 * held, dragging off deselects it and dragging back reselects it. A release raises changed only if
 * the button is still selected, so releasing after dragging away does nothing. Selected swaps the
 * selected and unselected visuals, and Update corrects them every frame if something else changed
 * their active state.
 */
using UnityEngine;
using Melrera;
[RequireComponent(typeof(Clickable))]
[AddComponentMenu("Melrera/BSGUI/Button")]
public class BSGUIButton : MonoBehaviour
{
	public delegate void Action(BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type);
	/// <summary>
	/// Raised only with pressed, or with released while selected.
	/// </summary>
	public event Action changed;
	public GameObject selected;
	public GameObject unselected;
	public Clickable clickable;
	bool isSelected;
	public bool Selected
	{
		get
		{
			return isSelected;
		}
		set
		{
			isSelected = value;
			if(selected != null)
			{
				selected.SetActiveRecursively(isSelected);
			}
			if(unselected != null)
			{
				unselected.SetActiveRecursively(!isSelected);
			}
		}
	}
	public void Reset()
	{
		clickable = GetComponent<Clickable>();
	}
	public void OnEnable()
	{
		clickable.clickChanged += HandleClickableclickChanged;
		clickable.enterChanged += HandleClickableenterChanged;
		// Each enable starts unselected, showing the unselected visual.
		Selected = false;
	}
	public void Update()
	{
		// Restores the visuals if other code toggled them.
		if(selected != null && selected.active != Selected)
		{
			selected.SetActiveRecursively(Selected);
		}
		if(unselected != null && unselected.active != !Selected)
		{
			unselected.SetActiveRecursively(!Selected);
		}
	}
	public void OnDisable()
	{
		clickable.clickChanged -= HandleClickableclickChanged;
		clickable.enterChanged -= HandleClickableenterChanged;
	}
	void HandleClickableenterChanged (Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		// Enter and exit only matter while a press is held, which tracks drags on and off the
		// button.
		if(clickable.Pressed)
		{
			if(type == ClickedEvent.entered)
			{
				Selected = true;
			}
			else if(type == ClickedEvent.exited)
			{
				Selected = false;
			}
		}
	}
	void HandleClickableclickChanged (Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == ClickedEvent.pressed)
		{
			Selected = true;
			if(changed != null)
			{
				changed(this, touch, hitPoint, type);
			}
		}
		else if(type == ClickedEvent.released && Selected)
		{
			// Reaching here means the touch ended over the button, so this release counts as a
			// click.
			Selected = false;
			if(changed != null)
			{
				changed(this, touch, hitPoint, type);
			}
		}
	}
}
