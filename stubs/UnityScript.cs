// Stand-in for the UnityScript and Boo runtime libraries the converted scripts call
// (UnityScript.Lang.Array, UnityScript.Lang.UnityBuiltins, Boo.Lang.Runtime.RuntimeServices):
// written here from the languages' documented behaviour, since neither library is served.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang {

	/// <summary>UnityScript's growable Array: new Array(n) holds n empty slots.</summary>
	public class Array {
		readonly List<object> items = new List<object>();

		public Array() {}
		public Array(int capacity) { for (int i = 0; i < capacity; i++) items.Add(null); }

		public int length { get { return items.Count; } }
		public int Push(object value) { items.Add(value); return items.Count; }
		public int push(object value) { return Push(value); }
		public object Shift() {
			if (items.Count == 0) return null;
			object first = items[0];
			items.RemoveAt(0);
			return first;
		}

		/// <summary>A typed copy; empty slots become the type's default value.</summary>
		public System.Array ToBuiltin(Type type) {
			var result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++)
				if (items[i] != null) result.SetValue(items[i], i);
			return result;
		}
	}

	public static class UnityBuiltins {
		public static int parseInt(string value) { return int.Parse(value, CultureInfo.InvariantCulture); }
		public static int parseInt(float value) { return (int)value; }
		public static float parseFloat(int value) { return value; }
	}
}

namespace Boo.Lang.Runtime {

	public static class RuntimeServices {
		/// <summary>String joined with a value, as UnityScript's + does.</summary>
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
		public static string op_Addition(string lhs, object rhs) { return lhs + Convert.ToString(rhs, CultureInfo.InvariantCulture); }
	}
}
