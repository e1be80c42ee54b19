// The stand-in's own engine loop (not a Unity type): it keeps the loaded scenes, calls the behaviours'
// messages in Unity's order, runs coroutines and Invoke timers, and destroys at the end of a frame.
// The host registers scene layouts and Resources objects here and calls Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal class SceneData
		{
			public int handle;
			public string name;
			public readonly List<GameObject> roots = new List<GameObject>();
		}
		internal class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public float due, repeat;
			public Action action;
		}

		/// <summary>Scene layouts by name: what the scene file would hold.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// <summary>Objects that Resources.Load finds, by path.</summary>
		public static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
		/// <summary>Folder that Resources.Load reads TextAssets from (path + .txt, .json, .bytes ...).</summary>
		public static string ResourcesFolder;
		public static bool QuitRequested { get; internal set; }

		internal static readonly List<SceneData> scenes = new List<SceneData>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Behaviour> live = new List<Behaviour>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Action> pending = new List<Action>();
		static readonly List<Action> posted = new List<Action>();
		static readonly Dictionary<object, Action> transfers = new Dictionary<object, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static SceneData loading;
		static int activeHandle, nextHandle;
		internal static Scene DontDestroyScene = new Scene(-1);

		/// <summary>Forgets every scene, object and setting: a new start of the player.</summary>
		public static void Reset()
		{
			scenes.Clear(); destroyQueue.Clear(); live.Clear(); timers.Clear(); pending.Clear();
			Action[] aborts;
			lock (transfers) { aborts = new Action[transfers.Count]; transfers.Values.CopyTo(aborts, 0); transfers.Clear(); }
			foreach (var abort in aborts) abort();
			lock (posted) posted.Clear();
			Scenes.Clear(); Resources.Clear();
			loading = null; activeHandle = 0; QuitRequested = false;
			Application.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			scenes.Add(new SceneData { handle = -1, name = "DontDestroyOnLoad" });
			Time.Reset(clock.Elapsed.TotalSeconds);
			SceneManager.ClearEvents();
		}

		static Engine() { Reset(); }

		/// <summary>A GameObject that lives in no scene and never wakes: a prefab for Instantiate and Resources.Load.</summary>
		public static GameObject CreateAsset(string name, Transform parent = null)
		{
			var go = new GameObject(name, true);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>Whether scene loads or coroutines are still under way.</summary>
		public static bool Busy
		{
			get
			{
				if (pending.Count > 0 || destroyQueue.Count > 0) return true;
				lock (transfers) if (transfers.Count > 0) return true;
				lock (posted) if (posted.Count > 0) return true;
				foreach (var b in live) if (b is MonoBehaviour && ((MonoBehaviour)b).routines.Count > 0) return true;
				return false;
			}
		}

		/// <summary>Runs one frame: pending scene loads, Start, Update, coroutines, LateUpdate, rendering, the GUI pass, end of frame, destruction.</summary>
		public static void Frame()
		{
			Time.Advance(clock.Elapsed.TotalSeconds);
			var ops = pending.ToArray();
			pending.Clear();
			foreach (var op in ops) op();
			Action[] done;
			lock (posted) { done = posted.ToArray(); posted.Clear(); }
			foreach (var op in done)
				try { op(); }
				catch (Exception e) { Debug.LogException(e); }
			foreach (var b in live.ToArray())
				if (!b.started && b.enabledLive && !b.destroyed) { b.started = true; Call(b, "Start", null); }
			// Here FixedUpdate runs exactly once per frame, between Start and Update, whereas
			// Unity runs it on its fixed timestep, zero or more times in a frame depending on
			// elapsed time.
			foreach (var b in live.ToArray()) if (b.enabledLive && b.started) Call(b, "FixedUpdate", null);
			foreach (var b in live.ToArray()) if (b.enabledLive && b.started) Call(b, "Update", null);
			RunTimers();
			ResumeCoroutines(false);
			foreach (var b in live.ToArray()) if (b.enabledLive && b.started) Call(b, "LateUpdate", null);
			Camera.Render();
			// Here OnGUI is called once per frame, whereas Unity calls it once per GUI event, so
			// usually at least twice a frame, once for layout and once for repaint.
			foreach (var b in live.ToArray()) if (b.enabledLive && b.started) Call(b, "OnGUI", null);
			ResumeCoroutines(true);
			// Here destruction waits until after rendering, OnGUI and end-of-frame coroutines,
			// whereas Unity destroys queued objects after the Update loop but before rendering.
			var dead = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (var o in dead) Object.DestroyImmediate(o);
		}

		/// <summary>Tells every behaviour the application quits (OnApplicationQuit).</summary>
		public static void Quit()
		{
			// Quitting here only sets the flag and sends OnApplicationQuit, whereas Unity then
			// unloads the scenes so that OnDisable and OnDestroy follow, which does not happen
			// here.
			QuitRequested = true;
			foreach (var b in live.ToArray()) Call(b, "OnApplicationQuit", null);
		}

		/// <summary>Hands work from another thread (a web transfer) to the main thread, at the start of the next frame.</summary>
		internal static void Post(Action action)
		{
			lock (posted) posted.Add(action);
		}

		/// <summary>Keeps a transfer under way (the engine is busy) until Untrack; a reset aborts it.</summary>
		internal static void Track(object transfer, Action abort)
		{
			lock (transfers) transfers[transfer] = abort;
		}
		internal static void Untrack(object transfer)
		{
			lock (transfers) transfers.Remove(transfer);
		}

		internal static void Schedule(float delay, Action action)
		{
			timers.Add(new Timer { due = Time.time + delay, repeat = -1f, action = action });
		}

		static void RunTimers()
		{
			foreach (var t in timers.ToArray())
				if (Time.time >= t.due) { timers.Remove(t); t.action(); }
			foreach (var b in live.ToArray())
			{
				var mb = b as MonoBehaviour;
				if (mb == null || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
				foreach (var t in mb.invokes.ToArray())
				{
					if (Time.time < t.due || !mb.invokes.Contains(t)) continue;
					if (t.repeat > 0f) t.due += t.repeat; else mb.invokes.Remove(t);
					Call(mb, t.method, null);
				}
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var b in live.ToArray())
			{
				var mb = b as MonoBehaviour;
				if (mb == null) continue;
				foreach (var c in mb.routines.ToArray()) if (c.Ready(endOfFrame)) c.Step();
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			// Here any method of that name with at most one parameter matches, and Call supplies a
			// default argument, whereas Unity reports a script error when a message such as Update
			// takes parameters.
			for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (candidate.Name == name && candidate.GetParameters().Length <= 1 && !candidate.IsGenericMethod) { m = candidate; break; }
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a message method on a component, as Unity does: any access, exceptions logged.</summary>
		internal static bool Call(Component c, string name, object arg)
		{
			if (!(c is MonoBehaviour) || c.destroyed) return false;
			var m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				object r = m.Invoke(c, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
				var routine = r as IEnumerator;
				// Here any message that returns an IEnumerator starts as a coroutine, whereas
				// Unity allows this for Start and some event messages but reports a script error
				// for messages such as Update.
				if (routine != null && c.gameObject.activeInHierarchy) ((MonoBehaviour)c).StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		// ---- scenes and objects ----

		static SceneData Data(Scene s)
		{
			foreach (var d in scenes) if (d.handle == s.handle) return d;
			return null;
		}
		internal static bool IsLive(GameObject root) { return Data(root.owner) != null; }

		internal static void Place(GameObject go)
		{
			if (loading == null && activeHandle == 0) CreateScene("Untitled", true);
			go.owner = new Scene(loading != null ? loading.handle : activeHandle);
			go.awake = loading == null;
			Attach(go);
		}
		internal static void Attach(GameObject go)
		{
			var d = Data(go.owner);
			if (d != null && !d.roots.Contains(go)) d.roots.Add(go);
		}
		internal static void Detach(GameObject go)
		{
			var d = Data(go.owner);
			if (d != null) d.roots.Remove(go);
		}
		internal static int RootIndex(GameObject go)
		{
			var d = Data(go.owner);
			return d == null ? 0 : d.roots.IndexOf(go);
		}
		internal static void Adopt(GameObject clone, Transform parent, bool worldStays)
		{
			if (parent == null)
			{
				if (loading == null && activeHandle == 0) CreateScene("Untitled", true);
				clone.owner = new Scene(loading != null ? loading.handle : activeHandle);
				Attach(clone);
				return;
			}
			Vector3 p = clone.transform.localPosition; Quaternion r = clone.transform.localRotation;
			clone.transform.parentT = parent;
			parent.children.Add(clone.transform);
			if (worldStays) { clone.transform.position = p; clone.transform.rotation = r; }
		}

		internal static IEnumerable<GameObject> AllRoots()
		{
			foreach (var d in scenes.ToArray()) foreach (var go in d.roots.ToArray()) yield return go;
		}
		internal static IEnumerable<GameObject> AllSceneObjects()
		{
			foreach (var root in AllRoots())
				foreach (var t in root.GetComponentsInChildren<Transform>(true)) yield return t.gameObject;
		}

		/// <summary>Wakes a hierarchy that became active: Awake then OnEnable per behaviour.</summary>
		internal static void Awaken(GameObject go)
		{
			if (loading != null && go.scene.handle == loading.handle) return;
			go.awake = true;
			if (!go.activeInHierarchy) { MarkAwake(go); return; }
			foreach (var c in go.components.ToArray()) if (!c.destroyed) Wake(c);
			foreach (var child in go.transform.children.ToArray())
				if (!child.destroyed && child.gameObject.activeSelf && go.activeInHierarchy) Awaken(child.gameObject);
				else MarkAwake(child.gameObject);
		}
		static void MarkAwake(GameObject go)
		{
			go.awake = true;
			foreach (var child in go.transform.children) MarkAwake(child.gameObject);
		}
		internal static void Wake(Component c)
		{
			var b = c as Behaviour;
			if (b == null || c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
			if (b.enabled && !b.enabledLive && !b.destroyed && b.gameObject.activeInHierarchy) SetLive(b, true);
		}
		internal static void SetLive(Behaviour b, bool on)
		{
			b.enabledLive = on;
			if (on) { if (!live.Contains(b)) live.Add(b); Call(b, "OnEnable", null); }
			else
			{
				Call(b, "OnDisable", null);
				if (!b.gameObject.activeInHierarchy || b.destroyed)
				{
					var mb = b as MonoBehaviour;
					if (mb != null) mb.StopAllCoroutines();
				}
				if (b.destroyed || !b.enabledLive) live.Remove(b);
			}
		}
		internal static void Disable(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				var b = c as Behaviour;
				if (b != null && b.enabledLive) SetLive(b, false);
				var mb = c as MonoBehaviour;
				if (mb != null) mb.StopAllCoroutines();
			}
			foreach (var child in go.transform.children.ToArray()) if (child.gameObject.activeSelf) Disable(child.gameObject);
		}

		internal static Scene CreateScene(string name, bool makeActive)
		{
			var d = new SceneData { handle = ++nextHandle, name = name };
			scenes.Add(d);
			if (makeActive || activeHandle == 0) activeHandle = d.handle;
			return new Scene(d.handle);
		}

		/// <summary>Builds a registered scene now (single or additive), as a scene load finishing.</summary>
		internal static bool LoadNow(string name, LoadSceneMode mode)
		{
			Action build;
			if (!Scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return false;
			}
			if (mode == LoadSceneMode.Single)
				foreach (var d in scenes.ToArray()) if (d.handle != -1) UnloadNow(new Scene(d.handle));
			var scene = CreateScene(name, mode == LoadSceneMode.Single);
			loading = Data(scene);
			try { build(); }
			finally { loading = null; }
			foreach (var root in Data(scene).roots.ToArray()) Awaken(root);
			SceneManager.RaiseLoaded(scene, mode);
			return true;
		}
		internal static void UnloadNow(Scene scene)
		{
			var d = Data(scene);
			if (d == null || d.handle == -1) return;
			foreach (var root in d.roots.ToArray()) root.DestroyNow();
			scenes.Remove(d);
			if (activeHandle == d.handle)
			{
				activeHandle = 0;
				foreach (var other in scenes) if (other.handle != -1) { activeHandle = other.handle; break; }
			}
			SceneManager.RaiseUnloaded(scene);
		}
		internal static void Defer(Action op) { pending.Add(op); }
		internal static Scene Active { get { return new Scene(activeHandle); } set { if (Data(value) != null) activeHandle = value.handle; } }
		internal static string NameOf(Scene s) { var d = Data(s); return d == null ? null : d.name; }
		internal static GameObject[] RootsOf(Scene s) { var d = Data(s); return d == null ? new GameObject[0] : d.roots.ToArray(); }
		internal static Scene Find(string name)
		{
			foreach (var d in scenes) if (d.name == name && d.handle != -1) return new Scene(d.handle);
			return new Scene(0);
		}
		internal static int SceneCount { get { return scenes.Count - 1; } }
		internal static Scene SceneAt(int i) { return new Scene(scenes[i + 1].handle); }
		internal static void Merge(Scene src, Scene dst)
		{
			var s = Data(src); var d = Data(dst);
			if (s == null || d == null || s == d) return;
			foreach (var root in s.roots.ToArray()) { root.owner = dst; d.roots.Add(root); }
			s.roots.Clear();
			scenes.Remove(s);
			if (activeHandle == s.handle) activeHandle = d.handle;
		}
	}
}
