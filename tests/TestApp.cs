// Starts the app in the host as a new process would: the app's static singletons are forgotten first.
using System;
using System.IO;
using System.Reflection;
using ObdaZa;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestApp
{
	public static string NewFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "apptest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static void Start(string dataFolder = null, string streamingAssets = null)
	{
		ForgetSingletons();
		Player.Start(dataFolder ?? NewFolder(), streamingAssets);
	}

	/// <summary>The app's static instances forgotten, as in a new process: ObdaZa's, SceneStudio's
	/// and SubScene's singletons (ComponentManager's for each SceneStudio component) and the classes'
	/// own static "instance" fields.</summary>
	public static void ForgetSingletons()
	{
		const BindingFlags Statics = BindingFlags.NonPublic | BindingFlags.Static;
		foreach (var type in typeof(MessageCenter).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters) continue;
			for (var t = type.BaseType; t != null; t = t.BaseType)
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Singleton<>))
					t.GetField("_instance", Statics).SetValue(null, null);
				else if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(SceneStudio.Singleton<>) || t.GetGenericTypeDefinition() == typeof(SubScene.SSSingleton<>)))
					t.GetField("instance", Statics).SetValue(null, null);
			if (type.Namespace == "SceneStudio" && type.IsSubclassOf(typeof(UnityEngine.Component)))
				typeof(SceneStudio.Singleton<>).MakeGenericType(typeof(SceneStudio.ComponentManager<>).MakeGenericType(type)).GetField("instance", Statics).SetValue(null, null);
			var own = type.GetField("instance", Statics);
			if (own != null && own.FieldType == type && !own.IsInitOnly) own.SetValue(null, null);
		}
		typeof(InstanceManager).GetField("g_this", Statics).SetValue(null, null);
	}
}
