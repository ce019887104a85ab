using UnityEngine;

using Melrera;

/// <summary>
/// Plays animation on disable.
/// <para>This use with PlayAnimation.</para>
/// </summary>
[AddComponentMenu("Melrera/Utilities/Play Animation On Disable")]
public class PlayAnimationOnDisable : MonoBehaviour
{
	public PlayAnimation player;

	public void Reset()
	{
		player = GetComponent<PlayAnimation>();
	}
	/// <summary>
	/// OnDisable also runs when the object is deactivated or destroyed.
	/// </summary>
	public void OnDisable()
	{
		player.Play();
	}
}
