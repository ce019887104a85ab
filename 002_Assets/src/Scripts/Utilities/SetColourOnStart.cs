using UnityEngine;

using Melrera;

/// <summary>
/// Sets the colour of the material on start, may be deprecated.
/// </summary>
[AddComponentMenu("Melrera/Utilities/SetColourOnStart")]
public class SetColourOnStart : MonoBehaviour
{
	public Color colour = new Color(0.1372f, 0.7372f, 1f, 0f);

	public void Start()
	{
		Debug.Log(gameObject.name+"->SetColourOnStart->"+colour);
		// renderer.material gives this object its own material instance, so the shared material
		// stays unchanged.
		renderer.material.color = colour;
	}
}
