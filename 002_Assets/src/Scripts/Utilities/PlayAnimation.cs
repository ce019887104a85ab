using UnityEngine;

using Melrera;

/// <summary>
/// Plays an animation on the target gameObject.
/// <para>You can use the blend options if you want to blend animations together.</para>
/// <para>This can also invoke the same behaviour from the coder's side of things.</para>
/// </summary>
[AddComponentMenu("Melrera/Utilities/Play Animation")]
public class PlayAnimation : MonoBehaviour
{
	public GameObject target;
	public string animationName = string.Empty;
	public PlayMode playMode = PlayMode.StopAll;
	public bool blend = false;
	public AnimationPlayMode blendMode;

	[ContextMenu("Play")]
	public void Play()
	{
		if (target != null)
		{
			Debug.Log(target.name+"->PlayAnimation->"+animationName);
			// Without blend, the PlayMode overload is used, so StopAll stops other animations.
			// With blend, the AnimationPlayMode overload is used instead. A null target does
			// nothing.
			if (!blend)
			{
				target.animation.Play(animationName, playMode);
			}
			else
			{
				target.animation.Play(animationName, blendMode);
			}
		}
	}
}
