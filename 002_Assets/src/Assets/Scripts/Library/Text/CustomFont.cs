/*
 * Renders a string as pooled per-character GameObjects placed from the transform, with lines going
 * downward and glyphs rightward, optionally centred. Setting Text only marks the layout dirty.
 * Update then rebuilds it once, returning every old glyph to the pool first. Disabling the
 * component returns all glyphs.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Melrera/Text/Custom Font")]
public class CustomFont : MonoBehaviour
{
	public bool centered = false;
	public FontPool pool;

	private List<GameObject> characters;
	
	[SerializeField]
	private string text = string.Empty;
	public string Text
	{
		get { return text; }
		set
		{
			if (text != value)
			{
				changed = true;
				text = value;
			}
		}
	}
	
	private bool changed = true;
	
	public void OnEnable()
	{
		// characters is still null on the first enable because Start has not run yet. Later
		// enables must rebuild, since OnDisable emptied the list.
		if (characters != null)
		{
			changed = true;
			Change();
		}
	}
	
	public void Start()
	{
		characters = new List<GameObject>();
	}
		
	public void Update()
	{
		Change();
	}
	
	public void OnDisable()
	{
		foreach (GameObject character in characters)
		{
			pool.Store(character);
		}
		characters.Clear();
	}
	
	private void Change()
	{
		if (changed)
		{
			foreach (GameObject character in characters)
			{
				pool.Store(character);
			}
			characters.Clear();
			
			// Divide all the lines.
			string[] lines = text.Split(new char[] { '\n' });
			
			float yOffset = pool.AverageSize.y * 0.5f;
			foreach (string line in lines)
			{
				// Create space for the start and end offset.
				float xOffset = 0.0f;
				
				int used = characters.Count;
				for (int cursor = 0; cursor < line.Length; cursor++)
				{
					char c = line[cursor];
					
					// Handle invisible characters seperatly.
					switch (c)
					{
					case ' ':
						xOffset += pool.AverageSize.x;
						break;
					default:
						// Spawn the character.
						GameObject character = pool.Get(c);
						
						if (character != null)
						{
							// Make sure we have the correct spawn point.
							character.transform.position = transform.position + (Vector3.right * (xOffset + (character.renderer.bounds.extents.x))) + (Vector3.down * yOffset);
						
							xOffset += character.renderer.bounds.size.x;
							
							characters.Add(character);
						}
				
						break;
					}
				}
				
				// Offset for the start position.
				if (centered)
				{
					for (int i = used; i < characters.Count; ++i)
					{
						characters[i].transform.position -= Vector3.right * (xOffset * 0.5f);
					}
				}
				
				yOffset += pool.AverageSize.y;
			}
			
			changed = false;
		}
	}
}
