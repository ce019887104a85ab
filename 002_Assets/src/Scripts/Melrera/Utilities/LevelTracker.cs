using UnityEngine;

[AddComponentMenu("Melrera/Utilities/Level Tracker")]
public class LevelTracker : MonoBehaviour
{
	static string previous = string.Empty;
	static string current = string.Empty;
	
	// While a new level builds (before OnLevelWasLoaded reaches us), the level before it is still 'current'.
	public static string PreviousLevelName
	{
		get { return current == Application.loadedLevelName ? previous : current; }
	}
	
	/// <summary>
	/// The names are static and shared by all trackers, and each Awake clears previous.
	/// </summary>
	public void Awake()
	{
		previous = string.Empty;
		current = Application.loadedLevelName;
	}
	
	public void OnLevelWasLoaded(int level)
	{
		// Reloading the same level leaves previous unchanged.
		if (Application.loadedLevelName != current)
		{
			previous = current;
			current = Application.loadedLevelName;
		}
	}
}
