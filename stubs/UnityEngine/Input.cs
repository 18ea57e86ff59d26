// Stand-in for Unity's engine (keyboard, mouse and axes as the host sets them), written for this project's scripts; not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Mouse0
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
		public static bool GetKeyDown(KeyCode key) { return downNow.Contains(KeyName(key)); }
		public static bool GetKeyUp(KeyCode key) { return upNow.Contains(KeyName(key)); }

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static bool anyKeyDown { get { return downNow.Count > 0; } }

		// Origin bottom-left, as in Unity.
		public static Vector3 mousePosition
		{
			get { return new Vector3(mouse.x, Screen.height - mouse.y, 0); }
		}

		// Unity's name of a key: KeyCode.Mouse0 is "mouse 0".
		internal static string KeyName(KeyCode key)
		{
			string s = key.ToString();
			if (s.StartsWith("Mouse")) return "mouse " + s.Substring(5);
			return s.ToLowerInvariant();
		}
	}
}
