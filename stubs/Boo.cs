// Stand-in for Boo.Lang, Boo.Lang.Runtime and UnityScript.Lang, the runtimes of the decompiled
// UnityScript files: string addition, coercion, unboxing, equality, child enumeration, a list.
using System;
using System.Collections;
using System.Collections.Generic;

// The decompiled files import Boo.Lang and use nothing from it.
namespace Boo.Lang
{
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static object op_Addition (object a, object b)
		{
			if (a is string || b is string)
				return string.Concat (a, b);
			return Convert.ToDouble (a) + Convert.ToDouble (b);
		}

		public static string op_Addition (string a, object b) { return a + b; }

		public static string op_Addition (object a, string b) { return a + b; }

		public static string op_Addition (string a, string b) { return a + b; }

		public static object Coerce (object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType (value))
				return value;
			return Convert.ChangeType (value, toType);
		}

		public static bool ToBool (object value)
		{
			if (value == null)
				return false;
			if (value is bool b)
				return b;
			if (value is string s)
				return s.Length > 0;
			if (value is UnityEngine.Object o)
				return o;
			if (value is IConvertible)
				return Convert.ToDouble (value) != 0;
			return true;
		}

		public static float UnboxSingle (object value) { return Convert.ToSingle (value); }

		public static bool EqualityOperator (object a, object b)
		{
			if (a is UnityEngine.Object || b is UnityEngine.Object)
				return (a as UnityEngine.Object) == (b as UnityEngine.Object);
			return Equals (a, b);
		}
	}
}

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static Type GetTypeOf (object o) { return o?.GetType (); }

		public static IEnumerator GetEnumerator (object o)
		{
			if (o is UnityEngine.Component c && !(o is UnityEngine.Transform))
				o = c.transform;
			return ((IEnumerable)o).GetEnumerator ();
		}

		// Writes a changed value type back into the collection being enumerated; children are
		// reference types, so there is nothing to write.
		public static void Update (IEnumerator e, object newValue) { }
	}

	public class Array : CollectionBase
	{
		public Array () { }

		public Array (params object[] items)
		{
			foreach (object item in items)
				InnerList.Add (item);
		}

		public int length { get { return Count; } }

		public object this [int index] { get { return InnerList [index]; } set { InnerList [index] = value; } }

		public void Add (object value) { InnerList.Add (value); }

	}
}
