using UnityEngine;

using Melrera;

/// <summary>
/// Plays animation on button down or up.
/// <para>This use with PlayAnimation.</para>
/// </summary>
[RequireComponent(typeof(PlayAnimation))]
[AddComponentMenu("Melrera/Utilities/Play Animation On Button")]
public class PlayAnimationOnButton : MonoBehaviour
{
	public enum ButtonState { Up, Down }

	public PlayAnimation player;
	public ButtonState state = ButtonState.Down;

	public void Reset()
	{
		// Reset runs in the editor when the component is added or reset, filling player from this
		// object.
		player = GetComponent<PlayAnimation>();
	}
	/// <summary>
	/// Received through SendMessage, for example from an SGUIButton on the same object. state
	/// chooses which message plays.
	/// </summary>
	public void OnButtonDown()
	{
		if (this.state == ButtonState.Down)
		{
			this.player.Play();
		}
	}
	public void OnButtonUp()
	{
		if (this.state == ButtonState.Up)
		{
			this.player.Play();
		}
	}
}
