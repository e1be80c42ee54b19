// Stand-in for UnityEngine.SceneManagement: scenes built from the layouts the host registers,
// loaded single or additive, unloaded, merged and made active.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal readonly int handle;
		internal Scene(int handle) { this.handle = handle; }

		public string name { get { return Engine.NameOf(this); } }
		public bool IsValid() { return handle != 0 && Engine.NameOf(this) != null; }
		public GameObject[] GetRootGameObjects() { return Engine.RootsOf(this); }
		public override int GetHashCode() { return handle; }
		public override bool Equals(object other) { return other is Scene && ((Scene)other).handle == handle; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;

		internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; }
		internal static void RaiseLoaded(Scene s, LoadSceneMode m) { if (sceneLoaded != null) sceneLoaded(s, m); }
		internal static void RaiseUnloaded(Scene s) { if (sceneUnloaded != null) sceneUnloaded(s); }

		public static int sceneCount { get { return Engine.SceneCount; } }
		public static Scene GetSceneAt(int index) { return Engine.SceneAt(index); }
		public static Scene GetActiveScene() { return Engine.Active; }
		public static Scene GetSceneByName(string name) { return Engine.Find(name); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Engine.Defer(() => Engine.LoadNow(sceneName, mode));
		}
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!Engine.Scenes.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			var op = new AsyncOperation();
			// The load and the operation's completion happen in the same deferred call, where
			// Unity spreads an async load over several frames.
			Engine.Defer(() => { Engine.LoadNow(sceneName, mode); op.Finish(); });
			return op;
		}
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (!scene.IsValid()) return null;
			var op = new AsyncOperation();
			Engine.Defer(() => { Engine.UnloadNow(scene); op.Finish(); });
			return op;
		}
		public static void MergeScenes(Scene sourceScene, Scene destinationScene) { Engine.Merge(sourceScene, destinationScene); }
	}
}
