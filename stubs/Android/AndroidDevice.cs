// Stand-in for the Android device behind the app's Java calls (not a Unity type): it logs each call
// and answers through the handler registered for that method name, if any (WeChatApp's to begin with).
// The device's own answers reach the app as UnitySendMessage does: on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class AndroidDevice
	{
		/// <summary>Answers by method name: the arguments in, the value back.</summary>
		public static readonly Dictionary<string, Func<object[], object>> Handlers = new Dictionary<string, Func<object[], object>>();

		static AndroidDevice() { WeChatApp.Register(); }

		/// <summary>Calls method(message) on the GameObject of that name at the start of the next frame.</summary>
		public static void UnitySendMessage(string gameObject, string method, string message)
		{
			Engine.Defer(() =>
			{
				var target = GameObject.Find(gameObject);
				if (target != null) target.SendMessage(method, message);
				else Debug.LogWarning("UnitySendMessage: no GameObject " + gameObject);
			});
		}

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
