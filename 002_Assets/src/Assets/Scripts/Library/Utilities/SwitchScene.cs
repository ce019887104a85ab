/*
 * Loads a scene by name: Switch uses target, and Switch_String takes the name as an argument.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Utilities/Switch Scene")]
public class SwitchScene : MonoBehaviour
{
	public string target = string.Empty;

	public void Switch_String(string scene)
	{
		Application.LoadLevel(scene);
	}
	
	public void Switch()
	{
		Application.LoadLevel(target);
	}
}
