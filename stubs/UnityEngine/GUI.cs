// Stand-in for UnityEngine's immediate-mode GUI (Unity is not on this machine): draws nothing, keeps what a frame draws, answers buttons and scrollbars from touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { ScaleAndCrop = 1 }

	[Serializable]
	public class GUIContent
	{
		public string text;
		public Texture image;
	}

	public class GUISkin : Object { }

	public class GUIStyle
	{
		public string name;
		public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
	}

	public static class GUI
	{
		public class Drawn
		{
			public string kind, text, owner;
			public Rect rect;
		}

		public static List<Drawn> record = new List<Drawn>();
		/// <summary>
		/// Setting the skin is ignored and the skin can't be read back; in Unity, GUI.skin can be
		/// both set and read and changes how controls look.
		/// </summary>
		public static GUISkin skin { set { } }
		public static bool changed { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		internal static GameObject who;
		static Vector2 offset;
		static Stack<Vector2> offsets = new Stack<Vector2>();
		static TouchScreenKeyboard keyboard;
		static Rect editing, dragging;
		static Vector2 grab;
		static float grabbed;

		internal static GameObject owner
		{
			get { return who; }
			set { who = value; matrix = Matrix4x4.identity; changed = false; offset = Vector2.zero; offsets.Clear(); }
		}

		internal static void BeginFrame() { record.Clear(); }

		static Rect Draw(string kind, Rect position, string text)
		{
			float x0 = float.MaxValue, y0 = x0, x1 = float.MinValue, y1 = x1;
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = matrix.MultiplyPoint3x4(new Vector3(position.x + offset.x + (i & 1) * position.width, position.y + offset.y + (i >> 1) * position.height, 0));
				x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y);
			}
			Rect r = new Rect(x0, y0, x1 - x0, y1 - y0);
			record.Add(new Drawn { kind = kind, text = text, owner = who != null ? who.name : null, rect = r });
			return r;
		}

		static string Text(Texture image) { return image != null ? image.name : null; }
		static string Text(GUIContent content) { return content == null ? null : content.text ?? Text(content.image); }

		/// <summary>
		/// Any finger lifted inside the rect counts as a click, even if it went down elsewhere;
		/// Unity's button fires only when the press also began on it.
		/// </summary>
		static bool Press(Rect position, string text, bool held) { return Touched(Draw(held ? "RepeatButton" : "Button", position, text), held); }

		// A touch in GUI coordinates (y down from the top of the screen).
		static Vector2 Point(Touch t) { return new Vector2(t.position.x, Screen.height - t.position.y); }

		// A finger on `r` (held) or lifted inside it this frame.
		static bool Touched(Rect r, bool held)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch t = Input.GetTouch(i);
				bool phase = held ? t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled : t.phase == TouchPhase.Ended;
				if (phase && r.Contains(Point(t))) return true;
			}
			return false;
		}

		public static void Label(Rect position, string text, GUIStyle style) { Draw("Label", position, text); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Draw("Label", position, Text(image)); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Draw("Label", position, Text(content)); }
		public static void Box(Rect position, string text, GUIStyle style) { Draw("Box", position, text); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Draw("Box", position, Text(image)); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Draw("Box", position, Text(content)); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Press(position, text, false); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Press(position, Text(image), false); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Press(position, Text(content), false); }
		public static bool RepeatButton(Rect position, string text, GUIStyle style) { return Press(position, text, true); }
		public static bool RepeatButton(Rect position, Texture image, GUIStyle style) { return Press(position, Text(image), true); }
		public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style) { return Press(position, Text(content), true); }
		/// <summary>
		/// Nothing is drawn or added to the record, unlike the other controls here, while Unity
		/// draws the texture.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
		// A tap opens the on-screen keyboard on the text; what is typed there comes back as the text, and GUI.changed.
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style)
		{
			Rect r = Draw("TextArea", position, text);
			if (Touched(r, false))
			{
				keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default, false, true, false, false);
				editing = r;
			}
			else if (keyboard != null && editing.Equals(r))
			{
				if (keyboard.text != text)
				{
					changed = true;
					text = keyboard.text.Length > maxLength ? keyboard.text.Substring(0, maxLength) : keyboard.text;
					record[record.Count - 1].text = text;
				}
				if (keyboard.done) keyboard = null;
			}
			return text;
		}
		public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue, GUIStyle style) { return Scrollbar("HorizontalScrollbar", position, value, size, leftValue, rightValue, false); }
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue, GUIStyle style) { return Scrollbar("VerticalScrollbar", position, value, size, topValue, bottomValue, true); }

		// A finger that lands on the bar drags the value along it: the bar's length is the whole range, the thumb `size` of it.
		static float Scrollbar(string kind, Rect position, float value, float size, float start, float end, bool vertical)
		{
			Rect r = Draw(kind, position, null);
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch t = Input.GetTouch(i);
				Vector2 p = Point(t);
				if (t.phase == TouchPhase.Began && r.Contains(p))
				{
					dragging = r;
					grab = p;
					grabbed = value;
				}
				else if (dragging.Equals(r) && t.phase != TouchPhase.Stationary)
				{
					float moved = vertical ? (p.y - grab.y) / r.height : (p.x - grab.x) / r.width;
					value = Mathf.Clamp(grabbed + moved * (end - start), Mathf.Min(start, end), Mathf.Max(start, end) - size);
					if (t.phase == TouchPhase.Ended) dragging = new Rect();
				}
			}
			record[record.Count - 1].text = value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
			return value;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
		{
			offsets.Push(offset);
			offset = new Vector2(offset.x + position.x - viewRect.x - scrollPosition.x, offset.y + position.y - viewRect.y - scrollPosition.y);
			// The position comes back unchanged and nothing is clipped to the view; in Unity the
			// view's own scrollbars can move it.
			return scrollPosition;
		}

		public static void EndScrollView() { offset = offsets.Pop(); }
	}
}
