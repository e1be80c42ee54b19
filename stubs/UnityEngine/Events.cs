// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and the
// scene's own (persistent) ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] internal List<Delegate> calls = new List<Delegate>();
		internal List<Delegate> Calls { get { return calls ?? (calls = new List<Delegate>()); } }
		// The first persistentCount calls are the scene's own (set in the Inspector): RemoveAllListeners keeps them.
		[NonSerialized] internal int persistentCount;
		public void RemoveAllListeners() { Calls.RemoveRange(persistentCount, Calls.Count - persistentCount); }
		internal void AddPersistent(Delegate call) { Calls.Insert(persistentCount++, call); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Calls.Add(call); }
		/// <summary>A listener the scene sets (the host's layouts), called first and kept by RemoveAllListeners.</summary>
		public void AddPersistentListener(UnityAction call) { AddPersistent(call); }
		public void RemoveListener(UnityAction call) { Calls.Remove(call); }
		public void Invoke() { foreach (UnityAction c in Calls.ToArray()) c(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls.ToArray()) c(arg0); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Calls.Add(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in Calls.ToArray()) c(arg0, arg1); }
	}
}
