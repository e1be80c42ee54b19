// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the engine calls a behaviour's
// Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy, whatever their access,
// and runs its coroutines and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return go.GetComponentsInParent<T>(includeInactive); }
		public T[] GetComponentsInParent<T>() { return go.GetComponentsInParent<T>(); }
		public bool CompareTag(string t) { return go.CompareTag(t); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			// Here a Transform destroys its whole GameObject, whereas Unity refuses to destroy a
			// Transform component and logs an error asking for the GameObject to be destroyed
			// instead.
			if (this is Transform) { go.DestroyNow(); return; }
			Dispose(go.awake);
			go.components.Remove(this);
		}

		internal void Dispose(bool calls)
		{
			if (destroyed) return;
			var b = this as Behaviour;
			if (b != null && calls)
			{
				if (b.enabledLive) Engine.SetLive(b, false);
				if (b.awoken) Engine.Call(this, "OnDestroy", null);
			}
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awoken, started, enabledLive;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && go.activeInHierarchy) Engine.SetLive(this, value);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> routines = new List<Coroutine>();
		internal readonly List<Engine.Timer> invokes = new List<Engine.Timer>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			routines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in routines.ToArray()) if (c.Runs(routine)) c.Stop();
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopAllCoroutines()
		{
			foreach (var c in routines.ToArray()) c.Stop();
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Engine.Timer { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
		}
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(t => t.method == methodName); }
	}
}
