/*
 * Loads the named scene when this object's Clickable reports the chosen event type, through either
 * its click or its enter event. Handlers follow the component's enable state.
 */
using UnityEngine;
[AddComponentMenu("Melrera/BSGUI/Actions/SwitchSceneOnAction")]
[RequireComponent(typeof(Clickable))]
public class SwitchSceneOnAction : MonoBehaviour
{
	public ClickedEvent action;
	public Clickable clickable;
	public string scene = string.Empty;
	public void Reset()
	{
		clickable = GetComponent<Clickable>();
	}
	public void OnEnable()
	{
		clickable.clickChanged += HandleClickableclickChanged;
		clickable.enterChanged += HandleClickableenterChanged;
	}
	public void OnDisable()
	{
		clickable.clickChanged -= HandleClickableclickChanged;
		clickable.enterChanged -= HandleClickableenterChanged;
	}
	void HandleClickableclickChanged (Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == action)
		{
			DoActivation();
		}
	}
	void HandleClickableenterChanged (Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == action)
		{
			DoActivation();
		}
	}
	void DoActivation()
	{
		// Loads by name, so the string must match a level in the build.
		Application.LoadLevel(scene);
	}
}
