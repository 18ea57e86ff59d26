// Stand-in for Unity's engine (immediate-mode GUI), written for this project's scripts; not the real engine.
// Nothing is drawn: each control call is recorded (kind, screen rect, text, texture, enabled, value, owner) so the
// host can print the screen, and a host click inside an enabled control's rect answers as a click would.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	// One control drawn in a frame, as the host sees it.
	public class GUIControl
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public string Texture;
		public bool Enabled;
		public string Value;
		public string Owner;

		public override string ToString()
		{
			return Kind + " " + Rect + (Text != null ? " \"" + Text + "\"" : "") + (Texture != null ? " [" + Texture + "]" : "")
				+ (Value != null ? " = " + Value : "") + (Enabled ? "" : " (disabled)") + (Owner != null ? " <" + Owner + ">" : "");
		}
	}

	public static class GUI
	{
		/// <summary>
		/// Reset to null for each OnGUI and each frame; Unity's getter gives the built-in skin
		/// instead of null, so script code here that reads GUI.skin must allow null.
		/// </summary>
		public static GUISkin skin;
		public static bool enabled = true;
		public static bool changed;
		public static int depth;
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		internal static List<GUIControl> recorded = new List<GUIControl>();

		// Set by the host before each OnGUI call: each OnGUI starts with the default skin, no matrix and no group.
		internal static string currentOwner
		{
			get { return owner; }
			set
			{
				owner = value;
				skin = null;
				matrix = Matrix4x4.identity;
				changed = false;
				groups.Clear();
			}
		}
		static string owner;

		struct Group
		{
			public Vector2 offset;   // GUI-space origin of the group
			public Rect clip;        // screen rect that clicks must fall in
		}

		static readonly Stack<Group> groups = new Stack<Group>();
		static bool clickUsed;

		// Called by the host before the frame's OnGUI calls.
		internal static void BeginFrame()
		{
			recorded = new List<GUIControl>();
			matrix = Matrix4x4.identity;
			skin = null;
			enabled = true;
			changed = false;
			depth = 0;
			color = Color.white;
			backgroundColor = Color.white;
			contentColor = Color.white;
			groups.Clear();
			clickUsed = false;
			// Only one event is made per frame: a scroll outranks a click, and with neither it is
			// Repaint. Unity instead calls OnGUI once per event, with Layout and Repaint passes
			// every frame.
			Event e = new Event();
			if (Input.scrollThisFrame)
			{
				e.type = EventType.ScrollWheel;
				e.delta = Input.scrollDelta;
			}
			else if (Input.clickThisFrame) e.type = EventType.MouseDown;
			else e.type = EventType.Repaint;
			Event.current = e;
		}

		static Vector2 Offset { get { return groups.Count > 0 ? groups.Peek().offset : Vector2.zero; } }

		// GUI-space rect (inside the current group) to a screen rect: group offset, then GUI.matrix on the corners.
		static Rect ToScreen(Rect r)
		{
			Vector2 o = Offset;
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.xMin + o.x, r.yMin + o.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.xMax + o.x, r.yMax + o.y, 0));
			float x0 = Math.Min(a.x, b.x), x1 = Math.Max(a.x, b.x), y0 = Math.Min(a.y, b.y), y1 = Math.Max(a.y, b.y);
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		static GUIControl Record(string kind, Rect screen, string text, Texture texture)
		{
			GUIControl c = new GUIControl();
			c.Kind = kind;
			c.Rect = screen;
			c.Text = text;
			c.Texture = texture != null ? texture.name : null;
			c.Enabled = enabled;
			c.Owner = currentOwner;
			recorded.Add(c);
			return c;
		}

		// The first enabled control under this frame's click takes it.
		static bool Clicked(Rect screen)
		{
			if (!enabled || clickUsed || !Input.clickThisFrame) return false;
			Vector2 p = Input.clickPoint;
			if (!screen.Contains(p)) return false;
			if (groups.Count > 0 && !groups.Peek().clip.Contains(p)) return false;
			clickUsed = true;
			return true;
		}

		static string F(float f) { return f.ToString(CultureInfo.InvariantCulture); }

		// Label
		public static void Label(Rect position, string text) { Label(position, new GUIContent(text), null); }
		public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), null); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, new GUIContent(image), style); }
		/// <summary>
		/// The style is not used here; Unity draws with it, or with the skin's label style when the
		/// overload takes none.
		/// </summary>
		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
			Record("Label", ToScreen(position), content.text, content.image);
		}

		// Box
		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), null); }
		public static void Box(Rect position, Texture image) { Box(position, new GUIContent(image), null); }
		public static void Box(Rect position, GUIContent content, GUIStyle style)
		{
			Record("Box", ToScreen(position), content.text, content.image);
		}

		// Button
		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), null); }
		public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), null); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Rect screen = ToScreen(position);
			Record("Button", screen, content.text, content.image);
			return Clicked(screen);
		}

		// Toggle
		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, new GUIContent(text), null); }
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
		{
			Rect screen = ToScreen(position);
			GUIControl c = Record("Toggle", screen, content.text, content.image);
			if (Clicked(screen)) { value = !value; changed = true; }
			c.Value = value ? "True" : "False";
			return value;
		}

		// SelectionGrid: cells laid out in xCount columns, row by row.
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return SelectionGrid(position, selected, GUIContent.Temp(texts), xCount, null); }
		public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style)
		{
			Rect screen = ToScreen(position);
			string[] texts = new string[contents.Length];
			Texture image = null;
			for (int i = 0; i < contents.Length; i++)
			{
				texts[i] = contents[i].text;
				if (image == null) image = contents[i].image;
			}
			GUIControl c = Record("SelectionGrid", screen, string.Join("|", texts), image);
			if (contents.Length > 0 && xCount > 0 && Clicked(screen))
			{
				int rows = (contents.Length + xCount - 1) / xCount;
				Vector2 p = Input.clickPoint;
				int col = Math.Min(xCount - 1, (int)((p.x - screen.x) / screen.width * xCount));
				int row = Math.Min(rows - 1, (int)((p.y - screen.y) / screen.height * rows));
				int cell = row * xCount + col;
				if (cell < contents.Length)
				{
					if (cell != selected) changed = true;
					selected = cell;
				}
			}
			c.Value = selected.ToString(CultureInfo.InvariantCulture);
			return selected;
		}

		// Sliders: a click sets the value at the point.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return HorizontalSlider(position, value, leftValue, rightValue, null, null);
		}
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			Rect screen = ToScreen(position);
			GUIControl c = Record("HorizontalSlider", screen, null, null);
			if (Clicked(screen))
			{
				float f = screen.width > 0 ? Mathf.Clamp01((Input.clickPoint.x - screen.x) / screen.width) : 0f;
				value = leftValue + (rightValue - leftValue) * f;
				changed = true;
			}
			c.Value = F(value);
			return value;
		}

		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue)
		{
			return VerticalSlider(position, value, topValue, bottomValue, null, null);
		}
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb)
		{
			Rect screen = ToScreen(position);
			GUIControl c = Record("VerticalSlider", screen, null, null);
			if (Clicked(screen))
			{
				float f = screen.height > 0 ? Mathf.Clamp01((Input.clickPoint.y - screen.y) / screen.height) : 0f;
				value = topValue + (bottomValue - topValue) * f;
				changed = true;
			}
			c.Value = F(value);
			return value;
		}

		// DrawTexture
		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
		/// <summary>
		/// scaleMode, alphaBlend and imageAspect are ignored, and only the rect and texture name
		/// are recorded; Unity uses them to fit and blend the image.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			Record("DrawTexture", ToScreen(position), null, image);
		}

		// Groups: controls inside are placed relative to the group; clicks outside it do not reach them.
		public static void BeginGroup(Rect position)
		{
			Vector2 o = Offset;
			Rect screen = ToScreen(position);
			Group g = new Group();
			g.offset = new Vector2(o.x + position.x, o.y + position.y);
			g.clip = groups.Count > 0 ? Intersect(groups.Peek().clip, screen) : screen;
			groups.Push(g);
		}

		public static void EndGroup()
		{
			if (groups.Count > 0) groups.Pop();
		}

		static Rect Intersect(Rect a, Rect b)
		{
			float x0 = Math.Max(a.xMin, b.xMin), y0 = Math.Max(a.yMin, b.yMin);
			float x1 = Math.Min(a.xMax, b.xMax), y1 = Math.Min(a.yMax, b.yMax);
			return new Rect(x0, y0, Math.Max(0, x1 - x0), Math.Max(0, y1 - y0));
		}

		/// <summary>
		/// Does nothing here; in Unity, when called inside a window function, it lets the user drag
		/// the window.
		/// </summary>
		public static void DragWindow() { }
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.text = null; this.image = image; }

		internal static GUIContent[] Temp(string[] texts)
		{
			GUIContent[] c = new GUIContent[texts.Length];
			for (int i = 0; i < texts.Length; i++) c[i] = new GUIContent(texts[i]);
			return c;
		}
	}

	// A plain holder; the stand-in draws nothing.
	public class GUIStyle
	{
		public string name = "";

		public GUIStyle() { }

		public static GUIStyle none { get { return new GUIStyle { name = "none" }; } }

		// A style given by name is looked up in the current skin.
		public static implicit operator GUIStyle(string name)
		{
			if (GUI.skin != null)
			{
				GUIStyle s = GUI.skin.FindStyle(name);
				if (s != null) return s;
			}
			return new GUIStyle { name = name };
		}
	}

	// A plain holder of styles.
	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle toggle = new GUIStyle { name = "toggle" };
		public GUIStyle window = new GUIStyle { name = "window" };
		public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
		public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
		public GUIStyle verticalSlider = new GUIStyle { name = "verticalslider" };
		public GUIStyle verticalSliderThumb = new GUIStyle { name = "verticalsliderthumb" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new GUIStyle[] { box, button, label, toggle, window, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb })
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			foreach (GUIStyle s in customStyles)
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}
	}

	/// <summary>
	/// Only type and delta exist here; Unity's Event also carries mouse position, button, key data
	/// and Use().
	/// </summary>
	public class Event
	{
		public static Event current = new Event();

		public EventType type = EventType.Repaint;
		public Vector2 delta;
	}

	/// <summary>
	/// Three of Unity's event types, with Unity's numbers; BeginFrame never makes any other.
	/// </summary>
	public enum EventType
	{
		MouseDown = 0,
		ScrollWheel = 6,
		Repaint = 7
	}

	public enum ScaleMode
	{
		StretchToFill = 0
	}
}
