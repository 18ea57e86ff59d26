// Stand-in for the script runtime libraries that ship with Unity's engine (UnityScript and Boo runtime helpers),
// written for this project's scripts; not the real libraries.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace UnityScript.Lang
{
	// A dynamic list: setting an index at or past the end grows it, filling the gap with null.
	public class Array : CollectionBase
	{
		public Array() { }

		// Items may be null.
		protected override void OnValidate(object value) { }

		public object this[int index]
		{
			get { return InnerList[index]; }
			set
			{
				while (InnerList.Count <= index) InnerList.Add(null);
				InnerList[index] = value;
			}
		}

		public int length
		{
			get { return InnerList.Count; }
			set
			{
				if (value < InnerList.Count) InnerList.RemoveRange(value, InnerList.Count - value);
				else while (InnerList.Count < value) InnerList.Add(null);
			}
		}

		public void Add(object value) { InnerList.Add(value); }

		public int Push(object value) { InnerList.Add(value); return InnerList.Count; }

		public bool Contains(object value)
		{
			for (int i = 0; i < InnerList.Count; i++)
				if (Equals(InnerList[i], value)) return true;
			return false;
		}

		// Copies the items into a new array of the given element type.
		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, InnerList.Count);
			for (int i = 0; i < InnerList.Count; i++)
			{
				object item = InnerList[i];
				if (item != null) result.SetValue(Boo.Lang.Runtime.RuntimeServices.Coerce(item, type), i);
			}
			return result;
		}
	}

	public class UnityBuiltins
	{
		// Like JavaScript's parseFloat: reads the leading number of the string (invariant culture); NaN when there is none.
		public static float parseFloat(string value)
		{
			if (value == null) return float.NaN;
			string s = value.TrimStart();
			int i = 0;
			if (i < s.Length && (s[i] == '+' || s[i] == '-')) i++;
			string rest = s.Substring(i);
			if (rest.StartsWith("Infinity", StringComparison.Ordinal) || rest.StartsWith("\u221E", StringComparison.Ordinal))
				return s[0] == '-' ? float.NegativeInfinity : float.PositiveInfinity;
			int digits = 0;
			while (i < s.Length && char.IsAsciiDigit(s[i])) { i++; digits++; }
			if (i < s.Length && s[i] == '.')
			{
				i++;
				while (i < s.Length && char.IsAsciiDigit(s[i])) { i++; digits++; }
			}
			if (digits == 0) return float.NaN;
			int end = i;
			if (i < s.Length && (s[i] == 'e' || s[i] == 'E'))
			{
				int j = i + 1;
				if (j < s.Length && (s[j] == '+' || s[j] == '-')) j++;
				int expDigits = 0;
				while (j < s.Length && char.IsAsciiDigit(s[j])) { j++; expDigits++; }
				if (expDigits > 0) end = j;
			}
			string number = s.Substring(0, end);
			if (number.EndsWith(".")) number += "0";
			if (number.StartsWith(".") || number.StartsWith("-.") || number.StartsWith("+."))
				number = number.Replace(".", "0.");
			return (float)double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}

	public class UnityRuntimeServices
	{
		// Enumerator of a for-in loop; Update writes the loop variable back into the list.
		class ListEnumerator : IEnumerator
		{
			readonly IList list;
			int index = -1;

			public ListEnumerator(IList list) { this.list = list; }
			public object Current { get { return list[index]; } }
			public bool MoveNext() { index++; return index < list.Count; }
			public void Reset() { index = -1; }
			public void Set(object value) { list[index] = value; }
		}

		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null) return new object[0].GetEnumerator();
			IList list = obj as IList;
			if (list != null) return new ListEnumerator(list);
			IEnumerable enumerable = obj as IEnumerable;
			if (enumerable != null) return enumerable.GetEnumerator();
			return new object[] { obj }.GetEnumerator();
		}

		public static void Update(IEnumerator e, object newValue)
		{
			ListEnumerator le = e as ListEnumerator;
			if (le != null && !ReferenceEquals(le.Current, newValue)) le.Set(newValue);
		}
	}
}

namespace Boo.Lang.Runtime
{
	public class RuntimeServices
	{
		// Null-safe equality; a destroyed engine object equals null (through UnityEngine.Object's own ==).
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs is UnityEngine.Object || rhs is UnityEngine.Object)
			{
				if ((lhs == null || lhs is UnityEngine.Object) && (rhs == null || rhs is UnityEngine.Object))
					return (UnityEngine.Object)lhs == (UnityEngine.Object)rhs;
				return false;
			}
			if (lhs == null || rhs == null) return false;
			if (IsNumber(lhs) && IsNumber(rhs))
				return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			return lhs.Equals(rhs);
		}

		static bool IsNumber(object o)
		{
			return o is int || o is float || o is double || o is long || o is short || o is byte || o is sbyte
				|| o is uint || o is ulong || o is ushort || o is decimal;
		}

		static string Str(object o)
		{
			if (o == null) return "";
			IFormattable f = o as IFormattable;
			if (f != null) return f.ToString(null, CultureInfo.InvariantCulture);
			return o.ToString();
		}

		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
		public static string op_Addition(string lhs, object rhs) { return lhs + Str(rhs); }

		// True when the container (a list, string or other sequence) holds the item.
		public static bool op_Member(object item, object container)
		{
			if (container == null) return false;
			string s = container as string;
			if (s != null) return item != null && s.Contains(Str(item));
			IEnumerable e = container as IEnumerable;
			if (e != null)
			{
				foreach (object element in e)
					if (EqualityOperator(item, element)) return true;
			}
			return false;
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			foreach (Type t in new Type[] { value.GetType(), toType })
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
				{
					if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == toType)
					{
						ParameterInfo[] p = m.GetParameters();
						if (p.Length == 1 && p[0].ParameterType.IsInstanceOfType(value)) return m.Invoke(null, new object[] { value });
					}
				}
			}
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(toType))
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot cast from " + value.GetType() + " to " + toType);
		}
	}
}
