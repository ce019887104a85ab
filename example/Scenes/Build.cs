// What the editor did when the scenes were made: objects, their components (with the Reset the editor calls when
// a component is added) and blank placeholders for the art (a box collider and a renderer with no texture).
using System;
using UnityEngine;

public static class Build
{
	public static int GuiLayer { get { return LayerMask.NameToLayer("GUI"); } }

	public static GameObject Obj(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.layer = parent.gameObject.layer;
			go.transform.parent = parent;
		}
		go.transform.localPosition = position;
		return go;
	}

	// AddComponent, then the editor's Reset.
	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.GetComponent<T>() ?? go.AddComponent<T>();
		c.GetType().GetMethod("Reset", Type.EmptyTypes)?.Invoke(c, null);
		return c;
	}

	// Blank art: a box collider and a renderer with no texture, `size` big.
	public static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size)
	{
		GameObject go = Obj(name, parent, position);
		go.AddComponent<BoxCollider>().size = size;
		go.AddComponent<MeshRenderer>().material = new Material();
		return go;
	}

	public static TextMesh Text(string name, Transform parent, Vector3 position, string text)
	{
		TextMesh t = Obj(name, parent, position).AddComponent<TextMesh>();
		t.gameObject.AddComponent<MeshRenderer>().material = new Material();
		t.text = text;
		return t;
	}

	// A touch button: blank art with a Clickable and a BSGUIButton, its label, and `T` acting on it.
	public static T Button<T>(string name, Transform parent, Vector3 position, string label) where T : MonoBehaviour
	{
		GameObject go = Box(name, parent, position, new Vector3(100, 30, 1));
		Add<Clickable>(go);
		Add<BSGUIButton>(go);
		Text(name + "_label", go.transform, Vector3.back, label);
		return Add<T>(go);
	}

	// An orthographic camera that shows `layer`, one world unit a pixel, looking along +z at `position`.
	public static Camera GuiCamera(string name, Transform parent, Vector3 position, int layer, float depth)
	{
		Camera c = Obj(name, parent, position).AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = UnityEngine.Screen.height / 2f;
		c.cullingMask = 1 << layer;
		c.depth = depth;
		return c;
	}
}
