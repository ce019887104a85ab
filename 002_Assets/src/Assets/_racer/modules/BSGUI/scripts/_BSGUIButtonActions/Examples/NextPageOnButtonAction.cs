/*
 * Scrolls a paged layout by moving a target one page width per release, then shows or hides each
 * listed object depending on whether the new page is its hide page.
 */
using UnityEngine;

/// <summary>
/// Next page on button action.
/// </summary>
[RequireComponent(typeof(BSGUIButton))]
[AddComponentMenu("Racer/BSGUI/Actions/Button/Next Page")]
public class NextPageOnButtonAction : MonoBehaviour 
{
	public BSGUIButton button;
	public Transform target;
	public Hideable[] hideables;
	public int direction = 1;
	public float offset = 960;
	
	
	public void Reset()
	{
		button = GetComponent<BSGUIButton>();
	}
	
	public void OnEnable()
	{
		button.changed += HandleButtonchanged;
	}
	public void OnDisable()
	{
		button.changed -= HandleButtonchanged;
	}
	void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == ClickedEvent.released)
		{
			// The page is computed before the move and then stepped, so it names the page being
			// moved to. Example: x 960, offset 960 and direction 1 give page 1, then 2, and x
			// becomes 1920.
			int page = (int)(target.position.x/offset);
			page += direction;
			//move!
			target.position += Vector3.right * offset * direction;
			
			//enable and disable as appropriate
			foreach(Hideable h in hideables)
			{
				// Objects whose hideOnPage equals the new page are deactivated along with their
				// children; all the others are reactivated.
				h.target.SetActiveRecursively(h.hideOnPage != page);
			}
		}
	}
	
	[System.Serializable]
	public class Hideable
	{
		public GameObject target;
		public int hideOnPage;
	}
}
