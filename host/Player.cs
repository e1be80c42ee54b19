/*
 * Plays Unity's part for the app: its folders, the scenes and prefabs, the frame loop, and the
 * user's typed commands in place of the screen and touch.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Player
{
	public const string BootScene = "boot";
	const int FrameMs = 33;

	public static void Log(string text)
	{
		UnityEngine.Debug.Log("[host] " + text);
	}

	/// <summary>A new start of the app on a data folder: scenes and prefabs registered, the boot scene loaded.</summary>
	public static void Start(string dataFolder)
	{
		Engine.Reset();
		Application.DataFolder = dataFolder;
		string assets = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets");
		if (Directory.Exists(assets)) Application.StreamingAssetsFolder = assets;
		Scenes.Register();
		SceneManager.sceneLoaded += (scene, mode) => Log("scene loaded: " + scene.name);
		SceneManager.LoadScene(BootScene);
		Settle();
	}

	/// <summary>Runs frames until scene loads and coroutines are done (at most maxSeconds).</summary>
	public static void Settle(double maxSeconds = 15)
	{
		var clock = Stopwatch.StartNew();
		int quiet = 0;
		while (!Engine.QuitRequested && quiet < 3 && clock.Elapsed.TotalSeconds < maxSeconds)
		{
			Frame();
			quiet = Engine.Busy ? 0 : quiet + 1;
		}
	}

	/// <summary>Runs frames for a number of seconds.</summary>
	public static void Run(double seconds)
	{
		var clock = Stopwatch.StartNew();
		while (!Engine.QuitRequested && clock.Elapsed.TotalSeconds < seconds) Frame();
	}

	static void Frame()
	{
		var clock = Stopwatch.StartNew();
		Engine.Frame();
		int rest = FrameMs - (int)clock.ElapsedMilliseconds;
		if (rest > 0) Thread.Sleep(rest);
	}

	public static void Execute(string line)
	{
		string[] parts = line.Split(new[] { ' ' }, 2);
		string rest = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "quit":
				Application.Quit();
				break;
			case "wait":
				Run(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "ui":
				Console.Write(Describe());
				break;
			default:
				Log("unknown command: " + line);
				break;
		}
	}

	/// <summary>The active objects of every loaded scene, with their components and texts.</summary>
	public static string Describe()
	{
		var text = new StringBuilder();
		for (int i = 0; i < SceneManager.sceneCount; i++)
			foreach (var root in SceneManager.GetSceneAt(i).GetRootGameObjects())
				Describe(root.transform, "", text);
		return text.ToString();
	}

	static void Describe(Transform t, string path, StringBuilder text)
	{
		if (!t.gameObject.activeInHierarchy) return;
		path = path + "/" + t.name;
		var parts = t.gameObject.GetComponents<Component>().Skip(1).Select(c => c is UnityEngine.UI.Text ? "Text \"" + ((UnityEngine.UI.Text)c).text + "\"" : c.GetType().Name);
		text.AppendLine(path + "  [" + string.Join(", ", parts) + "]");
		foreach (Transform child in t) Describe(child, path, text);
	}
}
