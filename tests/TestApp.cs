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
		foreach (var type in typeof(MessageCenter).Assembly.GetTypes())
			if (!type.ContainsGenericParameters)
			for (var t = type.BaseType; t != null; t = t.BaseType)
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Singleton<>))
					t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(InstanceManager).GetField("g_this", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(XLuaLoader).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Player.Start(dataFolder ?? NewFolder(), streamingAssets);
	}
}
