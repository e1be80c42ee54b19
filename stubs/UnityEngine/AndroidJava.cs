// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass. There is no Java VM: every call goes to
// the device stand-in (AndroidDevice), which logs it and answers through the handlers set for it.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args) { AndroidDevice.Invoke(className, methodName, args); }
		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			return (T)AndroidDevice.Invoke(className, fieldName, new object[0], typeof(T));
		}
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
