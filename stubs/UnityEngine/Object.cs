// Stand-in for Unity's engine (base object, destroy, instantiate), written for this project's scripts; not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		// A destroyed object compares equal to null and is false as a bool.
		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// Destroy takes effect at the end of the frame; Destroy(null) does nothing.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			Host.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).gameObject;
			if (IsNull(go)) return;
			// Unlike Unity, which only keeps root objects and warns for a child, this stub marks
			// the root of any object it is given, so the whole hierarchy survives a level load.
			go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// The array has the element type asked for, so callers may cast it to e.g. AudioSource[].
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Host.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
				{
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The object to instantiate is null.");
			if (original is GameObject) return CloneHierarchy((GameObject)original, null);
			if (original is Component)
			{
				Component c = (Component)original;
				return CloneHierarchy(c.gameObject, c);
			}
			Object copy = original.CloneObject();
			copy.destroyed = false;
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The object to instantiate is null.");
			if (original is GameObject || original is Component)
			{
				GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
				return CloneHierarchy(source, original as Component, true, position, rotation);
			}
			return Instantiate(original);
		}

		// Hook for assets (textures, meshes) that Instantiate copies: a shallow copy by default.
		protected internal virtual Object CloneObject()
		{
			return (Object)MemberwiseClone();
		}

		static Object CloneHierarchy(GameObject source, Component wanted)
		{
			return CloneHierarchy(source, wanted, false, Vector3.zero, Quaternion.identity);
		}

		// Copies the object, its descendants and all their components into the scene. Fields of the
		// copied components that point into the source hierarchy (directly, or in arrays and lists)
		// are pointed at the copies.
		static Object CloneHierarchy(GameObject source, Component wanted, bool placed, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> copies = new List<Component>();
			GameObject root = CloneObjectTree(source, null, map, copies);
			foreach (Component c in copies)
			{
				Repoint(c, map);
				c.ResetForClone();
			}

			Transform t = root.transform;
			if (placed)
			{
				t.localPosition = position;
				t.localRotation = rotation;
			}
			else
			{
				t.localPosition = source.transform.position;
				t.localRotation = source.transform.rotation;
			}
			root.name = source.name + "(Clone)";
			Host.Adopt(root);
			if (wanted != null) return map[wanted];
			return root;
		}

		static GameObject CloneObjectTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> copies)
		{
			GameObject copy = new GameObject(source.name, false);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfState = source.activeSelfState;
			map[source] = copy;
			foreach (Component c in source.components)
			{
				if (c.destroyed) continue;
				Component cc;
				if (c is Transform)
				{
					Transform st = (Transform)c, ct = copy.transform;
					ct.localPosition = st.localPosition;
					ct.localRotation = st.localRotation;
					ct.localScale = st.localScale;
					cc = ct;
				}
				else
				{
					cc = (Component)c.CloneObject();
					cc.gameObject = copy;
					copy.components.Add(cc);
					copies.Add(cc);
				}
				map[c] = cc;
			}
			if (parent != null) copy.transform.SetParentRaw(parent);
			foreach (Transform child in source.transform.children.ToArray())
			{
				CloneObjectTree(child.gameObject, copy.transform, map, copies);
			}
			return copy;
		}

		static void Repoint(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(c);
					object mapped = RepointValue(value, f.FieldType, map);
					if (!ReferenceEquals(mapped, value)) f.SetValue(c, mapped);
				}
			}
		}

		static object RepointValue(object value, Type fieldType, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object target;
				return map.TryGetValue(o, out target) ? target : value;
			}
			Array array = value as Array;
			if (array != null && array.Rank == 1)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					object element = copy.GetValue(i);
					Object eo = element as Object;
					Object target;
					if (!ReferenceEquals(eo, null) && map.TryGetValue(eo, out target)) copy.SetValue(target, i);
				}
				return copy;
			}
			Type vt = value.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(vt);
				foreach (object element in (IList)value)
				{
					Object eo = element as Object;
					Object target;
					list.Add(!ReferenceEquals(eo, null) && map.TryGetValue(eo, out target) ? target : element);
				}
				return list;
			}
			return value;
		}
	}

	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];

		public byte[] bytes { get { return (byte[])data.Clone(); } }
	}
}
