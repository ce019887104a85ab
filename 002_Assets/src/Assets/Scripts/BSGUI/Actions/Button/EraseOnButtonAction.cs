/*
 * On button release, erases the career profile at index. It then loads the saved-game scene if a
 * valid profile remains, otherwise the new-game scene.
 */
using UnityEngine;

[AddComponentMenu("Racer/BSGUI/Actions/Button/Erase Career")]
[RequireComponent(typeof(BSGUIButton))]
public class EraseOnButtonAction : MonoBehaviour
{
	public BSGUIButton		button;
	/// <summary>
	/// Profile slot to erase, set per button.
	/// </summary>
	public int				index = -1;
	
	public void Reset()
	{
		this.button = GetComponent<BSGUIButton>();
	}
	
	public void OnEnable()
	{
		this.button.changed += HandleButtonchanged;
	}
	
	public void OnDisable()
	{
		this.button.changed -= HandleButtonchanged;
	}
	
	private void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if (type == ClickedEvent.released)
		{
			CareerManager.Instance.Erase(index);
			if (CareerManager.Instance.HasValidProfile)
				LoadingScreen.Instance.LoadScene("load_game", "none", true);
			else			
				LoadingScreen.Instance.LoadScene("new_game", string.Empty, true);
		}
	}
}
