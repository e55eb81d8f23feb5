// Stand-in for Boo.Lang.Runtime and UnityScript.Lang, the runtimes of the decompiled UnityScript
// files: unboxing, conversion to bool, a list.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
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
	}
}

namespace UnityScript.Lang
{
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
