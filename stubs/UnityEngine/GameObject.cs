// Stand-in for Unity's engine (game objects), written for this project's scripts; not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfState = true;
		internal bool keepOnLoad;
		internal bool isTemplate;
		internal bool inScene;
		Transform myTransform;

		/// <summary>
		/// Any string is accepted as a tag here, and FindGameObjectsWithTag gives an empty array
		/// for a tag that no object carries; Unity throws for a tag that is not defined in the
		/// project, both when it is assigned and when it is searched for.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			myTransform = new Transform();
			myTransform.gameObject = this;
			components.Add(myTransform);
			if (inScene) Host.Adopt(this);
		}

		public Transform transform { get { return myTransform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfState; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = myTransform; t != null; t = t.parentTransform)
				{
					if (!t.gameObject.activeSelfState) return false;
				}
				return true;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		/// <summary>
		/// Activating an object wakes only behaviours that have not run Awake yet, through
		/// Host.Activated; no OnEnable or OnDisable is sent either way, unlike Unity, which sends
		/// them when an object is activated or deactivated.
		/// </summary>
		public void SetActive(bool value)
		{
			bool was = activeSelfState;
			activeSelfState = value;
			if (value && !was) Host.Activated(this);
		}

		// Component shortcuts
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
		public ParticleEmitter particleEmitter { get { return (ParticleEmitter)GetComponent(typeof(ParticleEmitter)); } }

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			Host.ComponentAdded(c);
			return c;
		}

		public Component AddComponent(string className)
		{
			Type t = FindType(className);
			if (t == null) throw new ArgumentException("AddComponent: no component class named " + className);
			return AddComponent(t);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			Type t = FindType(type);
			return t == null ? null : GetComponent(t);
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			Collect(type, found);
			return TypedArray(type, found);
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, found, false);
			return TypedArray(type, found);
		}

		void Collect(Type type, List<Component> found)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
		}

		// Depth first, this object first; inactive objects are skipped.
		bool CollectInChildren(Type type, List<Component> found, bool firstOnly)
		{
			if (!activeInHierarchy) return false;
			Collect(type, found);
			if (firstOnly && found.Count > 0) return true;
			foreach (Transform child in myTransform.children)
			{
				if (child.gameObject.CollectInChildren(type, found, firstOnly)) return true;
			}
			return false;
		}

		static Component[] TypedArray(Type type, List<Component> found)
		{
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Component[])result;
		}

		// Calls the named method on every MonoBehaviour of this object. A method that returns
		// IEnumerator is started as a coroutine on its behaviour. No receiver: nothing happens.
		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		/// <summary>
		/// With no receiver this stub skips the call silently, unlike Unity, which logs an error by
		/// default.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				MethodInfo m = Host.FindMessage(mb.GetType(), methodName);
				if (m == null) continue;
				object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { value };
				object result = Host.Invoke(mb, m, args);
				if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
			}
		}

		// "Name" finds an active object with that name; "A/B" finds an object named B whose parent is A.
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			foreach (GameObject go in Host.LiveObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					if (fromRoot && i == 0) break;
					t = t.parentTransform;
					if (t == null || t.gameObject.name != parts[i]) match = false;
				}
				if (match && fromRoot && t.parentTransform != null) match = false;
				if (match) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Host.LiveObjects())
			{
				if (go.activeInHierarchy && go.tag == tag) found.Add(go);
			}
			return found.ToArray();
		}

		static Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		// A component class by name, looked up across the loaded assemblies.
		internal static Type FindType(string className)
		{
			Type found;
			if (typeCache.TryGetValue(className, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
				{
					if (t == null || !typeof(Component).IsAssignableFrom(t)) continue;
					if (t.Name == className || t.FullName == className)
					{
						if (found == null || t.Assembly == typeof(GameObject).Assembly) found = t;
					}
				}
			}
			if (found != null) typeCache[className] = found;
			return found;
		}
	}
}
