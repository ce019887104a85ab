/*
 * Recycles character GameObjects, keyed by the char they show, in one bucket per char. Get hands
 * out a free object, or instantiates the char's prefab under this transform. Store returns an
 * object to the bucket named by its GameObject name. If that name belongs to no prefab, Store
 * destroys the object instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Melrera/Text/Font Pool")]
public class FontPool : MonoBehaviour
{
	/// <summary>
	/// Entries in store below used are handed out and active. Entries from used onward are free and
	/// inactive.
	/// </summary>
	private class Bucket
	{
		public int used = 0;
		public List<GameObject> store = new List<GameObject>();
		
		public GameObject Get()
		{
			if (used < store.Count)
			{
				GameObject character = store[used];
				character.active = true;
				used += 1;
				return character;
			}
			
			return null;
		}
		
		/// <summary>
		/// Move to the back of the list.
		/// </summary>
		/// <remarks>
		/// Sort of a fall back LRU.
		/// </remarks>
		public void Store(GameObject character)
		{
			int index = store.IndexOf(character);
			if (index >= 0 && index < used)
			{
				// Swapping with the last handed-out entry keeps the split intact. Store [A,B,C]
				// with used 3, then Store(A), gives [C,B,A] with used 2, so A is the next one Get
				// returns.
				store[index] = store[used - 1];
				store[used - 1] = character;
				used -= 1;
			}
			else if (index < 0)
			{
				store.Add(character);
			}
			character.active = false;
		}
	}
	
	public GameObject[] prefabs;
	public string characters = string.Empty;
	
	private Dictionary<char, GameObject> prefabLookup = new Dictionary<char, GameObject>();
	private Dictionary<string, char> reverseLookup = new Dictionary<string, char>();
	
	private Dictionary<char, Bucket> buckets = new Dictionary<char, Bucket>();
	
	private Vector2 averageSize = Vector2.zero;
	public Vector2 AverageSize
	{
		get
		{
			return new Vector2(averageSize.x * transform.localScale.x, averageSize.y * transform.localScale.y);
		}
	}

	public void Start()
	{
		// Setup dictionaries.
		for (int i = 0; i < characters.Length; ++i)
		{
			char c = characters[i];
			// characters[i] pairs with prefabs[i], and Dictionary.Add throws on a repeated char or
			// prefab name.
			GameObject prefab = prefabs[i];
			
			averageSize.x += prefab.renderer.bounds.size.x;
			averageSize.y += prefab.renderer.bounds.size.y;

			prefabLookup.Add(c, prefab);
			reverseLookup.Add(prefab.name, c);
		}
		
		averageSize /= characters.Length;
		
		// Create a bucket for each child [somebody might have precreated some prefabs].
		for (int i = 0; i < transform.GetChildCount(); ++i)
		{
			char c;
			if (reverseLookup.TryGetValue(transform.GetChild(i).name, out c))
			{
				AddToBucket(c, transform.GetChild(i).gameObject);
				transform.GetChild(i).gameObject.active = false;
			}
		}
	}

	public GameObject Get(char c)
	{
		Bucket bucket = GetBucket(c);
		GameObject o = bucket.Get();
		
		if (o != null)
		{
			return o;
		}
		
		GameObject prefab = null;
		if (prefabLookup.TryGetValue(c, out prefab))
		{
			o = Instantiate(prefab) as GameObject;
			// Renaming drops the "(Clone)" suffix that Instantiate adds, so Store can find the
			// char through reverseLookup.
			o.name = prefab.name;
			o.transform.parent = transform;
			o.transform.localScale = Vector3.one;
		}
		
		// A char with no prefab yields null, which CustomFont skips.
		return o;
	}
	
	public void Store(GameObject o)
	{
		if (o != null)
		{
			char c;
			if (reverseLookup.TryGetValue(o.name, out c))
			{
				GetBucket(c).Store(o);
			}
			else
			{
				Destroy(o);
			}
		}
	}
	
	private void AddToBucket(char c, GameObject o)
	{
		GetBucket(c).Store(o);
	}
	
	/// <summary>
	/// Get the bucket for the specified char.
	/// </summary>
	/// <remarks>
	/// Creates a bucket if necessary.
	/// </remarks>
	private Bucket GetBucket(char c)
	{
		Bucket b = null;
		if (!buckets.TryGetValue(c, out b))
		{
			b = new Bucket();
			buckets.Add(c, b);
		}
		return b;
	}
}
