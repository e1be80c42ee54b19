// Stand-in for the Android device behind the app's Java calls (not a Unity type): it logs each call
// and answers through the handler registered for that method name, if any.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class AndroidDevice
	{
		/// <summary>Answers by method name: the arguments in, the value back.</summary>
		public static readonly Dictionary<string, Func<object[], object>> Handlers = new Dictionary<string, Func<object[], object>>();

		internal static object Invoke(string className, string method, object[] args, Type result = null)
		{
			Debug.Log("[device] " + method + "(" + string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a))) + ")");
			Func<object[], object> handler;
			object value = Handlers.TryGetValue(method, out handler) ? handler(args) : null;
			if (result == null || value != null) return value;
			return result.IsValueType ? Activator.CreateInstance(result) : null;
		}
	}
}
