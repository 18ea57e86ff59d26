// Stand-in for Unity's engine (the host's side: scenes, player loop, input and settings), written for this project's scripts; not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// What the host program (or a test) uses to build scenes and drive frames.
	public static class Host
	{
		// Every line the engine prints on the game's behalf.
		public static Action<string> Print = Console.WriteLine;

		internal static string ServerUrl;
		internal static string DataRoot;
		internal static RuntimePlatform Platform;

		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<GameObject> objects = new List<GameObject>();
		static List<Object> pendingDestroy = new List<Object>();
		static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static bool building;
		static bool inFrame;
		static string pendingLoad;
		static List<GUIControl> lastScreen = new List<GUIControl>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		static Host()
		{
			ReadSettings();
		}

		static void ReadSettings()
		{
			ServerUrl = Environment.GetEnvironmentVariable("UNITY_SERVER");
			if (string.IsNullOrEmpty(ServerUrl)) ServerUrl = null;

			DataRoot = Environment.GetEnvironmentVariable("UNITY_DATA");
			if (string.IsNullOrEmpty(DataRoot)) DataRoot = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "PlayerData");
			DataRoot = System.IO.Path.GetFullPath(DataRoot);

			string platform = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
			if (string.IsNullOrEmpty(platform) || !Enum.TryParse(platform, out Platform)) Platform = RuntimePlatform.WindowsPlayer;

			int seed;
			string seedText = Environment.GetEnvironmentVariable("UNITY_SEED");
			if (string.IsNullOrEmpty(seedText) || !int.TryParse(seedText, out seed)) seed = Environment.TickCount;
			Random.Seed(seed);

			int w = 1280, h = 720;
			bool full = false;
			string screen = Environment.GetEnvironmentVariable("UNITY_SCREEN");
			if (!string.IsNullOrEmpty(screen))
			{
				// "WxH", or "WxH fullscreen" for a player that starts full screen as Unity's does.
				string[] words = screen.ToLowerInvariant().Split(' ');
				full = words.Length == 2 && words[1] == "fullscreen";
				string[] parts = words[0].Split('x');
				int pw, ph;
				if (parts.Length == 2 && int.TryParse(parts[0], out pw) && int.TryParse(parts[1], out ph)) { w = pw; h = ph; }
			}
			UnityEngine.Screen.Reset(w, h, full);
		}

		// Scenes

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// Called by Application.LoadLevel: during a frame it takes effect at the end of the frame,
		// outside a frame (the host starting the first scene) at once.
		internal static void RequestLoad(string name)
		{
			if (!scenes.ContainsKey(name)) throw new ArgumentException("No scene registered with the name " + name);
			if (inFrame) pendingLoad = name;
			else LoadNow(name);
		}

		/// <summary>
		/// Only Awake runs for the new scene's behaviours here, and OnLevelWasLoaded is never sent,
		/// unlike Unity, which sends it to the scripts after a level is loaded.
		/// </summary>
		static void LoadNow(string name)
		{
			Print("[scene] " + name);
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parentTransform == null && !go.keepOnLoad) DestroyNow(go);
			}
			objects.RemoveAll(o => o.destroyed);
			Application.SetLoaded(name);
			building = true;
			try
			{
				scenes[name]();
			}
			finally
			{
				building = false;
			}
			MonoBehaviour[] waiting = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (MonoBehaviour mb in waiting) TryAwake(mb);
		}

		// Scene membership and Awake

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed) yield return go;
			}
		}

		public static IEnumerable<GameObject> SceneObjects
		{
			get { return new List<GameObject>(LiveObjects()); }
		}

		// Puts an object and its descendants into the scene and wakes their behaviours.
		internal static void Adopt(GameObject root)
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			AdoptTree(root, found);
			foreach (MonoBehaviour mb in found) AwakeOrDefer(mb);
		}

		static void AdoptTree(GameObject go, List<MonoBehaviour> found)
		{
			if (!go.inScene)
			{
				go.inScene = true;
				go.isTemplate = false;
				objects.Add(go);
			}
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour) found.Add((MonoBehaviour)c);
			}
			foreach (Transform child in go.transform.children) AdoptTree(child.gameObject, found);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour && c.gameObject.inScene) AwakeOrDefer((MonoBehaviour)c);
		}

		static void AwakeOrDefer(MonoBehaviour mb)
		{
			if (building) pendingAwake.Add(mb);
			else TryAwake(mb);
		}

		static void TryAwake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed || !mb.gameObject.inScene || !mb.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Call(mb, "Awake");
		}

		internal static void Activated(GameObject go)
		{
			if (building || !go.inScene || !go.activeInHierarchy) return;
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			CollectBehaviours(go, found);
			foreach (MonoBehaviour mb in found) TryAwake(mb);
		}

		static void CollectBehaviours(GameObject go, List<MonoBehaviour> found)
		{
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour) found.Add((MonoBehaviour)c);
			}
			foreach (Transform child in go.transform.children) CollectBehaviours(child.gameObject, found);
		}

		// Turns an object and its descendants into an asset: out of the scene, never updated;
		// Object.Instantiate copies it into the scene.
		public static GameObject MakeTemplate(GameObject go)
		{
			if (go.transform.parentTransform != null) go.transform.SetParentRaw(null);
			MarkTemplate(go);
			objects.RemoveAll(o => o.isTemplate);
			return go;
		}

		static void MarkTemplate(GameObject go)
		{
			go.inScene = false;
			go.isTemplate = true;
			foreach (Transform child in go.transform.children) MarkTemplate(child.gameObject);
		}

		// Destroy

		internal static void QueueDestroy(Object obj)
		{
			if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		/// <summary>
		/// No OnDisable or OnDestroy is sent to a destroyed component or to the behaviours of a
		/// destroyed object, unlike Unity, which calls OnDestroy on them.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				if (go.transform.parentTransform != null) go.transform.SetParentRaw(null);
				MarkDestroyed(go);
			}
			else if (obj is Transform)
			{
				// A transform cannot be removed from its object.
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			go.inScene = false;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		// Messages

		// A message method by name, of any visibility, declared in the class or a base class.
		internal static MethodInfo FindMessage(Type type, string name)
		{
			Dictionary<string, MethodInfo> cache;
			if (!messages.TryGetValue(type, out cache))
			{
				cache = new Dictionary<string, MethodInfo>();
				messages[type] = cache;
			}
			MethodInfo found;
			if (cache.TryGetValue(name, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
				}
				if (found != null) break;
			}
			cache[name] = found;
			return found;
		}

		// Calls a method the way the engine calls scripts: an exception is printed, and the frame goes on.
		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				ReportError(mb.GetType().Name + "." + m.Name, e.InnerException ?? e);
				return null;
			}
		}

		internal static void ReportError(string where, Exception e)
		{
			Print("[error] " + where + ": " + e.GetType().Name + ": " + e.Message);
		}

		static object Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMessage(mb.GetType(), name);
			if (m == null) return null;
			if (m.GetParameters().Length != args.Length) return null;
			return Invoke(mb, m, args);
		}

		static List<MonoBehaviour> Behaviours(bool startedOnly)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && (!startedOnly || mb.started)) list.Add(mb);
				}
			}
			return list;
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.gameObject.inScene && mb.gameObject.activeInHierarchy;
		}

		static void SendToAll(string name, params object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours(true))
			{
				if (Live(mb)) Call(mb, name, args);
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Behaviours(false))
			{
				if (!mb.awoken) TryAwake(mb);
				if (mb.started || !mb.awoken || !Live(mb)) continue;
				mb.started = true;
				object result = Call(mb, "Start");
				if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
			}
		}

		// Sends OnTriggerEnter to the behaviours of a trigger's object.
		internal static void SendTrigger(GameObject target, Collider other)
		{
			foreach (Component c in target.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.started && Live(mb)) Call(mb, "OnTriggerEnter", other);
			}
		}

		// The player loop

		public static void Frame()
		{
			inFrame = true;
			try
			{
				Time.Advance();
				Input.BeginFrame();
				RunStarts();
				// FixedUpdate runs exactly once per frame here, followed by a single physics step;
				// Unity runs it on a fixed timestep, so it can run zero times or several times in
				// one frame.
				SendToAll("FixedUpdate");
				Physics.Step(objects.ToArray());
				RunStarts();
				SendToAll("Update");
				Coroutine.RunAll();
				SendToAll("LateUpdate");
				AudioSource.Advance(Time.unscaledFrameTime);
				GUI.BeginFrame();
				foreach (MonoBehaviour mb in Behaviours(true))
				{
					if (!Live(mb) || FindMessage(mb.GetType(), "OnGUI") == null) continue;
					GUI.currentOwner = mb.GetType().Name;
					// OnGUI is called once per frame here; Unity calls it several times a frame,
					// once for each GUI event such as layout, repaint and input.
					Call(mb, "OnGUI");
				}
				GUI.currentOwner = null;
				lastScreen = new List<GUIControl>(GUI.recorded);
				Object[] doomed = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in doomed) DestroyNow(o);
				objects.RemoveAll(o => o.destroyed);
			}
			finally
			{
				inFrame = false;
			}
			if (pendingLoad != null)
			{
				string name = pendingLoad;
				pendingLoad = null;
				LoadNow(name);
			}
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		// The controls drawn in the last frame.
		public static IReadOnlyList<GUIControl> Screen
		{
			get { return lastScreen.ToArray(); }
		}

		// Input

		public static void Press(string key) { Input.Queue(key, true); }
		public static void Release(string key) { Input.Queue(key, false); }
		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
		public static void MouseMove(float x, float y) { Input.mouse = new Vector2(x, y); }

		public static void Click(float x, float y)
		{
			MouseMove(x, y);
			Input.QueueClick(new Vector2(x, y));
		}

		public static void Scroll(float dx, float dy) { Input.QueueScroll(new Vector2(dx, dy)); }

		// Assets

		public static AudioClip CreateClip(string name, float lengthSeconds)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.clipLength = lengthSeconds;
			return clip;
		}

		public static TextAsset CreateTextAsset(string name, byte[] bytes)
		{
			TextAsset asset = new TextAsset();
			asset.name = name;
			asset.data = bytes;
			return asset;
		}

		// Application end: OnApplicationQuit on every live behaviour, then the preferences are saved.
		public static void Quit()
		{
			foreach (MonoBehaviour mb in Behaviours(false))
			{
				if (mb.destroyed || !mb.awoken) continue;
				object result = Call(mb, "OnApplicationQuit");
				if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
			}
			Print("[quit]");
			PlayerPrefs.Save();
		}

		// Back to a fresh engine: no objects, scenes, time, input, screen record or cached preferences;
		// the settings are read again.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			scenes.Clear();
			pendingDestroy.Clear();
			pendingAwake.Clear();
			pendingLoad = null;
			building = false;
			Coroutine.running.Clear();
			AudioSource.playing.Clear();
			Physics.Reset();
			Time.Reset();
			Input.Reset();
			GUI.BeginFrame();
			GUI.recorded.Clear();
			lastScreen = new List<GUIControl>();
			PlayerPrefs.Reset();
			Application.SetLoaded("");
			RenderSettings.skybox = null;
			ReadSettings();
		}
	}
}
