/*
 * A radio-button group: releasing a touch on an option's Clickable selects that index. Value turns
 * the old indicator off and the new one on, and raises selectionChanged only when the index
 * actually changes. Start maps each Clickable to its index, while OnEnable and OnDisable attach
 * and detach the release handler. Update forces the indicators to match the current index every
 * frame.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;

[AddComponentMenu("Melrera/BSGUI/Radial Buttons")]
public class BSGUIRadialButtons : MonoBehaviour
{
	[System.Serializable]
	public class Option{ public GameObject selected; public Clickable clickable;	}
	
	public delegate void Action(BSGUIRadialButtons sender, int newValue);

	public event Action selectionChanged;
	public Option[] options;
	[SerializeField]
	int current;
	public int Value
	{
		get {return current;}
		set
		{
			// Assigning the current index does nothing and raises no event.
			if(current != value)
			{
				options[current].selected.active = false;
				current = value;
				options[current].selected.active = true;
				
				if(selectionChanged != null)
					selectionChanged.Invoke(this, current);
			}
		}
	}
	Dictionary<Clickable, int> indexLookup = new Dictionary<Clickable, int>();
	
	public void Start()
	{
		for(int i=0; i<options.Length; i++)
		{
			Debug.Log(options[i].clickable.name + " : " + i);
			// Dictionary.Add throws if the same Clickable appears in two options.
			indexLookup.Add(options[i].clickable, i);
			options[i].selected.active = i==Value;
		}
	}
	public void OnEnable()
	{
		foreach(Option o in options)
		{
			// OnEnable runs before Start, so a release arriving before the lookup is filled is
			// only logged.
			o.clickable.clickChanged += HandleClickableclicked;
		}
	}
	
	public void Update()
	{
		for(int i=0; i<options.Length; i++)
		{
			options[i].selected.active = i==Value;
		}
	}
	
	public void OnDisable()
	{
		foreach(Option o in options)
		{
			o.clickable.clickChanged -= HandleClickableclicked;
		}
	}
	
	public void HandleClickableclicked(Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		Debug.Log("Clickable " + type);
		// Only releases select, so pressing and dragging off selects nothing.
		if(type == ClickedEvent.released)
		{
			int index = 0;
			if(indexLookup.TryGetValue(sender, out index))
			{
				Debug.Log("New index = " + index);
				Value = index;
			}
			else
			{
				Debug.Log(sender.name + " not in lookup");
			}
		}
	}
}
