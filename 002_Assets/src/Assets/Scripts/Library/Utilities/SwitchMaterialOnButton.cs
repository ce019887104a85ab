/*
 * Answers the OnButtonDown, OnButtonHeld and OnButtonUp messages by calling SwitchMaterial on the
 * switcher, but only for the one button phase chosen in state.
 */
using UnityEngine;

[RequireComponent(typeof(MaterialSwitcher))]
[AddComponentMenu("Melrera/Utilities/Switch Material On Button")]
public class SwitchMaterialOnButton : MonoBehaviour
{
	public enum ButtonState
	{
		Up,
		Down,
		Held
	}
	
	public MaterialSwitcher switcher;
	public ButtonState state = ButtonState.Down;
	
	public void Reset()
	{
		// Reset runs in the editor when the component is added, filling in the required sibling
		// switcher.
		switcher = GetComponent<MaterialSwitcher>();
	}
	
	public void OnButtonDown()
	{
		if (state == ButtonState.Down)
		{
			switcher.SwitchMaterial();
		}
	}
	
	public void OnButtonHeld()
	{
		if (state == ButtonState.Held)
		{
			switcher.SwitchMaterial();
		}
	}
	
	public void OnButtonUp()
	{
		if (state == ButtonState.Up)
		{
			switcher.SwitchMaterial();
		}
	}
}
