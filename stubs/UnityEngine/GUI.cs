// Engine stand-in: immediate-mode GUI. Controls answer the current event; the last repaint's drawing is recorded for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown, MouseUp, Repaint, Layout, Used }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Event
	{
		public static Event current;
		public EventType type;
		public int button;
		public Vector2 mousePosition;
		public void Use() { type = EventType.Used; }
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public float fixedWidth, fixedHeight;
		public bool stretchWidth, stretchHeight;
		public RectOffset border = new RectOffset(), overflow = new RectOffset(), padding = new RectOffset();
		public TextAnchor alignment;
		public FontStyle fontStyle;

		/// <summary>A style name turns into the current skin's style of that name.</summary>
		public static implicit operator GUIStyle(string styleName) { return GUI.skin.GetStyle(styleName); }
	}

	public class GUISkin : ScriptableObject
	{
		Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
		public GUIStyle GetStyle(string styleName)
		{
			// An unknown name gives a new empty style here, which is kept for later lookups;
			// Unity's GetStyle logs an error for a name the skin lacks.
			if (!styles.TryGetValue(styleName, out GUIStyle style)) styles[styleName] = style = new GUIStyle { name = styleName };
			return style;
		}
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		static GUISkin _skin, defaultSkin;
		static Stack<Vector2> origins = new Stack<Vector2>();
		static Stack<Rect> clips = new Stack<Rect>();
		internal static List<string> drawn = new List<string>();
		public static Color color = Color.white;

		public static GUISkin skin
		{
			get { return _skin ? _skin : (defaultSkin ? defaultSkin : defaultSkin = ScriptableObject.CreateInstance<GUISkin>()); }
			set { _skin = value; }
		}

		internal static void Reset() { defaultSkin = null; drawn.Clear(); Event.current = null; BeginCall(); }
		internal static void BeginEvent(EventType type)
		{
			Event.current = new Event { type = type, mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) };
			if (type == EventType.Repaint) drawn.Clear();
		}
		internal static void BeginCall()
		{
			_skin = null; color = Color.white;
			origins.Clear(); origins.Push(Vector2.zero);
			clips.Clear(); clips.Push(new Rect(float.MinValue / 4, float.MinValue / 4, float.MaxValue / 2, float.MaxValue / 2));
			GUILayout.Begin(new Rect(0, 0, Screen.width, Screen.height));
		}

		internal static Rect ToScreen(Rect r) { Vector2 o = origins.Peek(); return new Rect(r.x + o.x, r.y + o.y, r.width, r.height); }
		static Vector2 Corner(Rect r) { Rect s = ToScreen(r); return new Vector2(s.x, s.y); }
		// Only the part inside the groups shows.
		static Rect Clip(Rect s)
		{
			Rect c = clips.Peek();
			float x = Math.Max(s.x, c.x), y = Math.Max(s.y, c.y);
			return new Rect(x, y, Math.Min(s.xMax, c.xMax) - x, Math.Min(s.yMax, c.yMax) - y);
		}
		internal static void Record(string what, Rect r)
		{
			if (Event.current.type != EventType.Repaint) return;
			Rect s = Clip(ToScreen(r));
			if (s.width <= 0 || s.height <= 0) return;
			drawn.Add(string.Format("{0} {1} {2} {3} {4}", what, (int)Math.Round(s.x), (int)Math.Round(s.y), (int)Math.Round(s.width), (int)Math.Round(s.height)).Replace("  ", " "));
		}
		internal static void RecordText(string what)
		{
			if (Event.current.type == EventType.Repaint && !what.EndsWith(" ")) drawn.Add(what);
		}
		internal static bool Clicked(Rect r)
		{
			Event e = Event.current;
			// Here any release of the left button inside the rect counts as a click; Unity's
			// button also needs the press to have started on it.
			if (e.type != EventType.MouseUp || e.button != 0 || !ToScreen(r).Contains(e.mousePosition)) return false;
			e.Use();
			return true;
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image, scaleMode, alphaBlend, 0); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			if (image) Record("texture " + image.name, position);
		}

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.GetStyle("button")); }
		public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), skin.GetStyle("button")); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Record("button " + (content.image ? content.image.name : content.text), position);
			return Clicked(position);
		}

		public static void Label(Rect position, string text) { RecordText("label " + text); }
		public static void Label(Rect position, string text, GUIStyle style) { RecordText("label " + text); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("window " + id, clientRect);
			origins.Push(Corner(clientRect));
			GUILayout.Push(new Rect(0, 0, clientRect.width, clientRect.height));
			// The window function runs right here, inside this call; Unity queues windows and
			// calls their functions after the rest of the GUI.
			func(id);
			GUILayout.Pop();
			origins.Pop();
			Event e = Event.current;
			if ((e.type == EventType.MouseDown || e.type == EventType.MouseUp) && ToScreen(clientRect).Contains(e.mousePosition)) e.Use();
			return clientRect;
		}

		public static void BeginGroup(Rect position) { clips.Push(Clip(ToScreen(position))); origins.Push(Corner(position)); }
		public static void EndGroup() { origins.Pop(); clips.Pop(); }
	}

	/// <summary>Stacks its elements in rows of a fixed height; a horizontal group puts them side by side.</summary>
	public static class GUILayout
	{
		/// <summary>
		/// Sizes are fixed here; Unity's GUILayout measures each element from its content and style
		/// in a Layout pass before placing it.
		/// </summary>
		const float RowHeight = 24, CellWidth = 22;
		class Area { public Rect rect; public float x, y; public bool horizontal; }
		static Stack<Area> areas = new Stack<Area>();

		internal static void Begin(Rect r) { areas.Clear(); Push(r); }
		internal static void Push(Rect r) { areas.Push(new Area { rect = r, x = r.x, y = r.y }); }
		internal static void Pop() { areas.Pop(); }

		static Rect Next()
		{
			Area a = areas.Peek();
			if (a.horizontal)
			{
				var cell = new Rect(a.x, a.y, CellWidth, RowHeight);
				a.x += CellWidth;
				return cell;
			}
			var row = new Rect(a.rect.x, a.y, a.rect.width, RowHeight);
			a.y += RowHeight;
			return row;
		}

		public static void BeginArea(Rect screenRect) { Push(screenRect); }
		public static void EndArea() { Pop(); }
		/// <summary>
		/// These do nothing here, so inside a horizontal group the elements stay side by side,
		/// where Unity would stack a vertical group.
		/// </summary>
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static void BeginHorizontal() { Area a = areas.Peek(); a.horizontal = true; a.x = a.rect.x; }
		public static void EndHorizontal() { Area a = areas.Peek(); a.horizontal = false; a.y += RowHeight; }
		public static void Space(float pixels) { areas.Peek().y += pixels; }

		public static void Label(string text) { Label(text, GUI.skin.GetStyle("label")); }
		public static void Label(string text, GUIStyle style) { Next(); GUI.RecordText("label " + text); }
		public static void Box(string text, GUIStyle style) { Next(); GUI.RecordText("box " + text); }
		public static bool Toggle(bool value, string text)
		{
			Rect r = Next();
			GUI.RecordText("toggle " + (value ? "on" : "off") + " " + text);
			return GUI.Clicked(r) ? !value : value;
		}
	}
}
