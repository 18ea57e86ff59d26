// Stand-in for Unity's engine (keyboard, mouse and axes as the host sets them), written for this project's scripts; not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Return,
		Escape,
		Space,
		Alpha0,
		Alpha1,
		Alpha2,
		Alpha3,
		Alpha4,
		Alpha5,
		Alpha6,
		Alpha7,
		Alpha8,
		Alpha9,
		Keypad0,
		Keypad1,
		Keypad2,
		Keypad3,
		Keypad4,
		Keypad5,
		Keypad6,
		Keypad7,
		Keypad8,
		Keypad9,
		A,
		B,
		C,
		D,
		E,
		F,
		G,
		H,
		I,
		J,
		K,
		L,
		M,
		N,
		O,
		P,
		Q,
		R,
		S,
		T,
		U,
		V,
		W,
		X,
		Y,
		Z,
		UpArrow,
		DownArrow,
		RightArrow,
		LeftArrow,
		RightShift,
		LeftShift,
		RightControl,
		LeftControl,
		RightAlt,
		LeftAlt,
		Mouse0,
		Mouse1,
		Mouse2,
		Mouse3,
		Mouse4,
		Mouse5,
		Mouse6,
		JoystickButton0,
		JoystickButton1,
		JoystickButton2,
		JoystickButton3,
		JoystickButton4,
		JoystickButton5,
		JoystickButton6,
		JoystickButton7,
		JoystickButton8,
		JoystickButton9,
		JoystickButton10,
		JoystickButton11,
		JoystickButton12,
		JoystickButton13,
		JoystickButton14,
		JoystickButton15,
		JoystickButton16,
		JoystickButton17,
		JoystickButton18,
		JoystickButton19,
		Joystick1Button0,
		Joystick1Button1,
		Joystick1Button2,
		Joystick1Button3,
		Joystick1Button4,
		Joystick1Button5,
		Joystick1Button6,
		Joystick1Button7,
		Joystick1Button8,
		Joystick1Button9,
		Joystick1Button10,
		Joystick1Button11,
		Joystick1Button12,
		Joystick1Button13,
		Joystick1Button14,
		Joystick1Button15,
		Joystick1Button16,
		Joystick1Button17,
		Joystick1Button18,
		Joystick1Button19,
		Joystick2Button0,
		Joystick2Button1,
		Joystick2Button2,
		Joystick2Button3,
		Joystick2Button4,
		Joystick2Button5,
		Joystick2Button6,
		Joystick2Button7,
		Joystick2Button8,
		Joystick2Button9,
		Joystick2Button10,
		Joystick2Button11,
		Joystick2Button12,
		Joystick2Button13,
		Joystick2Button14,
		Joystick2Button15,
		Joystick2Button16,
		Joystick2Button17,
		Joystick2Button18,
		Joystick2Button19,
		Joystick3Button0,
		Joystick3Button1,
		Joystick3Button2,
		Joystick3Button3,
		Joystick3Button4,
		Joystick3Button5,
		Joystick3Button6,
		Joystick3Button7,
		Joystick3Button8,
		Joystick3Button9,
		Joystick3Button10,
		Joystick3Button11,
		Joystick3Button12,
		Joystick3Button13,
		Joystick3Button14,
		Joystick3Button15,
		Joystick3Button16,
		Joystick3Button17,
		Joystick3Button18,
		Joystick3Button19,
		Joystick4Button0,
		Joystick4Button1,
		Joystick4Button2,
		Joystick4Button3,
		Joystick4Button4,
		Joystick4Button5,
		Joystick4Button6,
		Joystick4Button7,
		Joystick4Button8,
		Joystick4Button9,
		Joystick4Button10,
		Joystick4Button11,
		Joystick4Button12,
		Joystick4Button13,
		Joystick4Button14,
		Joystick4Button15,
		Joystick4Button16,
		Joystick4Button17,
		Joystick4Button18,
		Joystick4Button19
	}

	// Keys are held, pressed and released by the host (Host.Press/Release/Click) under Unity's key names.
	public static class Input
	{
		struct Edge
		{
			public string key;
			public bool down;
			public bool click;
			public Vector2 point;
		}

		static HashSet<string> held = new HashSet<string>();
		static HashSet<string> downNow = new HashSet<string>();
		static HashSet<string> upNow = new HashSet<string>();
		static List<Edge> queue = new List<Edge>();
		static List<Vector2> scrolls = new List<Vector2>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Vector2 mouse;

		// For the GUI: a click in this frame at this screen point (origin top-left), a scroll and its delta.
		internal static bool clickThisFrame;
		internal static Vector2 clickPoint;
		internal static bool scrollThisFrame;
		internal static Vector2 scrollDelta;

		internal static void Queue(string key, bool down)
		{
			Edge e = new Edge();
			e.key = key;
			e.down = down;
			queue.Add(e);
		}

		internal static void QueueClick(Vector2 point)
		{
			Edge e = new Edge();
			e.key = "mouse 0";
			e.down = true;
			e.click = true;
			e.point = point;
			queue.Add(e);
			Queue("mouse 0", false);
		}

		internal static void QueueScroll(Vector2 delta)
		{
			scrolls.Add(delta);
		}

		// The input edges of a new frame: each key takes at most one queued press or release per
		// frame; later ones wait for the following frames.
		internal static void BeginFrame()
		{
			downNow.Clear();
			upNow.Clear();
			clickThisFrame = false;
			scrollThisFrame = false;
			scrollDelta = Vector2.zero;
			HashSet<string> changed = new HashSet<string>();
			List<Edge> later = new List<Edge>();
			foreach (Edge e in queue)
			{
				if (changed.Contains(e.key)) { later.Add(e); continue; }
				changed.Add(e.key);
				if (e.down)
				{
					if (held.Add(e.key)) downNow.Add(e.key);
					if (e.click)
					{
						clickThisFrame = true;
						clickPoint = e.point;
					}
				}
				else if (held.Remove(e.key)) upNow.Add(e.key);
			}
			queue = later;
			if (scrolls.Count > 0)
			{
				scrollThisFrame = true;
				scrollDelta = scrolls[0];
				scrolls.RemoveAt(0);
			}
		}

		internal static void Reset()
		{
			held.Clear();
			downNow.Clear();
			upNow.Clear();
			queue.Clear();
			scrolls.Clear();
			axes.Clear();
			mouse = Vector2.zero;
			clickThisFrame = false;
			scrollThisFrame = false;
			scrollDelta = Vector2.zero;
		}

		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return downNow.Contains(name); }
		public static bool GetKeyUp(string name) { return upNow.Contains(name); }
		public static bool GetKey(KeyCode key) { return held.Contains(KeyName(key)); }
		public static bool GetKeyDown(KeyCode key) { return downNow.Contains(KeyName(key)); }
		public static bool GetKeyUp(KeyCode key) { return upNow.Contains(KeyName(key)); }

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return downNow.Count > 0; } }

		// Origin bottom-left, as in Unity.
		public static Vector3 mousePosition
		{
			get { return new Vector3(mouse.x, Screen.height - mouse.y, 0); }
		}

		// Unity's name of a key: KeyCode.LeftArrow is "left", KeyCode.Mouse0 is "mouse 0", ...
		internal static string KeyName(KeyCode key)
		{
			string s = key.ToString();
			if (s.Length == 1) return s.ToLowerInvariant();
			if (s.StartsWith("Alpha")) return s.Substring(5);
			if (s.StartsWith("Keypad") && s.Length == 7) return "[" + s.Substring(6) + "]";
			if (s.StartsWith("Mouse")) return "mouse " + s.Substring(5);
			if (s.StartsWith("JoystickButton")) return "joystick button " + s.Substring(14);
			if (s.StartsWith("Joystick")) return "joystick " + s.Substring(8, 1) + " button " + s.Substring(15);
			if (s.EndsWith("Arrow")) return s.Substring(0, s.Length - 5).ToLowerInvariant();
			if (s.StartsWith("Left") || s.StartsWith("Right"))
			{
				string side = s.StartsWith("Left") ? "left" : "right";
				string rest = s.Substring(side.Length);
				return side + " " + (rest == "Control" ? "ctrl" : rest.ToLowerInvariant());
			}
			return s.ToLowerInvariant();
		}
	}
}
