// Stand-in for Unity's engine (time, application, screen, preferences, log, random, camera), written for this project's scripts; not the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// One frame is 1/60 s of real time; deltaTime is that times timeScale.
	public static class Time
	{
		internal const float unscaledFrameTime = 1f / 60f;

		static float scale = 1f;

		// Added up in double, so that waits of whole seconds end on the expected frame.
		internal static double exactTime;

		public static float time { get { return (float)exactTime; } }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Unlike Unity, where fixedDeltaTime is its own settable step, this stub gives the frame's
		/// deltaTime, which is 1/60 s times timeScale.
		/// </summary>
		public static float fixedDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}

		static Time()
		{
			Reset();
		}

		internal static void Advance()
		{
			frameCount++;
			deltaTime = unscaledFrameTime * scale;
			exactTime += scale / 60.0;
		}

		internal static void Reset()
		{
			scale = 1f;
			exactTime = 0;
			frameCount = 0;
			deltaTime = unscaledFrameTime;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		OSXDashboardPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android
	}

	public static class Application
	{
		static string levelName = "";

		public static RuntimePlatform platform { get { return Host.Platform; } }

		public static string dataPath { get { return Folder("data"); } }
		public static string persistentDataPath { get { return Folder("persistent"); } }

		static string Folder(string name)
		{
			string path = Path.Combine(Host.DataRoot, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static string loadedLevelName { get { return levelName; } }

		internal static void SetLoaded(string name)
		{
			levelName = name;
		}

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name)
		{
			Host.RequestLoad(name);
		}

		/// <summary>
		/// This stub opens nothing and only prints the address, unlike Unity, which hands it to the
		/// system.
		/// </summary>
		public static void OpenURL(string url)
		{
			Host.Print("[url] " + url);
		}
	}

	public static class Screen
	{
		static int screenWidth = 1280;
		static int screenHeight = 720;
		static bool isFullScreen;

		public static int width { get { return screenWidth; } }
		public static int height { get { return screenHeight; } }

		public static bool fullScreen
		{
			get { return isFullScreen; }
			set { isFullScreen = value; }
		}

		public static bool showCursor { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			screenWidth = width;
			screenHeight = height;
			isFullScreen = fullscreen;
		}

		internal static void Reset(int width, int height, bool fullScreen)
		{
			screenWidth = width;
			screenHeight = height;
			isFullScreen = fullScreen;
			showCursor = true;
		}
	}

	// Kept in <persistentDataPath>/PlayerPrefs.txt, one "type<TAB>key<TAB>value" a line; written by Save
	// (and Host.Quit), read on first use.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) Load();
				return values;
			}
		}

		static void Load()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				if (parts[0] == "i") values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else values[key] = value;
			}
		}

		public static void Save()
		{
			if (values == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string text = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				lines.Add(type + "\t" + Escape(kv.Key) + "\t" + Escape(text));
			}
			File.WriteAllLines(FilePath, lines, new UTF8Encoding(false));
		}

		internal static void Reset()
		{
			values = null;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Host.Print("[log] " + (message == null ? "Null" : message.ToString()));
		}
	}

	// Seeded from the UNITY_SEED setting (else from the clock).
	public static class Random
	{
		static System.Random generator = new System.Random();

		internal static void Seed(int seed) { generator = new System.Random(seed); }

		public static float value { get { return (float)generator.NextDouble(); } }

		/// <summary>
		/// Unlike Unity, whose float Range can return max, this stub builds on NextDouble, which
		/// stays below 1, so max is never returned.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// The maximum is excluded; an empty range gives min.
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 p = new Vector2(value * 2f - 1f, value * 2f - 1f);
					if (p.sqrMagnitude <= 1f) return p;
				}
			}
		}
	}

	public static class Resources
	{
		// Done at once.
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public sealed class Camera : Behaviour
	{
		// The first enabled camera tagged "MainCamera" in the scene.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.LiveObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>
		/// Unlike Unity, which takes the height of the camera's viewport rect in pixels, this stub
		/// returns the full Screen.height and ignores any viewport.
		/// </summary>
		public int pixelHeight { get { return Screen.height; } }
	}
}
