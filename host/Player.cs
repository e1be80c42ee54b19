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

	/// <summary>A new start of the app on a data folder: scenes and prefabs registered, the boot scene loaded.
	/// The shipped StreamingAssets are used unless another folder is given.</summary>
	public static void Start(string dataFolder, string streamingAssets = null)
	{
		Engine.Reset();
		Application.DataFolder = dataFolder;
		string assets = streamingAssets ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets");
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
			case "click":
				Click(rest);
				break;
			case "type":
				string[] field = rest.Split(new[] { ' ' }, 2);
				Type(field[0], field.Length > 1 ? field[1] : "");
				break;
			case "net":
				DeviceNetwork.Change(int.Parse(rest));
				break;
			case "send":
				ObdaZa.MessageCenter.Instance.SendMsg(new ObdaZa.MessageBase(ushort.Parse(rest)));
				break;
			default:
				Log("unknown command: " + line);
				break;
		}
	}

	/// <summary>A touch on the object at path (root/child/...): a Button's click or a Toggle's switch,
	/// if no CanvasGroup above it hides it from touches.</summary>
	public static void Click(string path)
	{
		var go = GameObject.Find(path);
		if (go == null || !Touchable(go.transform))
		{
			Log("nothing to click at " + path);
			return;
		}
		Log("click " + path);
		var button = go.GetComponent<UnityEngine.UI.Button>();
		var toggle = go.GetComponent<UnityEngine.UI.Toggle>();
		// As Unity's event system does, an exception in a handler is logged and the player goes on.
		try
		{
			if (button != null) button.onClick.Invoke();
			else if (toggle != null) toggle.isOn = !toggle.isOn;
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
	}

	/// <summary>Types text into the InputField at path, then ends the edit.</summary>
	public static void Type(string path, string text)
	{
		var go = GameObject.Find(path);
		var field = go == null || !Touchable(go.transform) ? null : go.GetComponent<UnityEngine.UI.InputField>();
		if (field == null)
		{
			Log("no input field at " + path);
			return;
		}
		try
		{
			field.text = text;
			field.onEndEdit.Invoke(text);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
	}

	static bool Touchable(Transform t)
	{
		var selectable = t.GetComponent<UnityEngine.UI.Selectable>();
		if (selectable != null && !selectable.interactable) return false;
		for (; t != null; t = t.parent)
		{
			var group = t.GetComponent<CanvasGroup>();
			if (group != null && (!group.blocksRaycasts || !group.interactable)) return false;
			if (group != null && group.ignoreParentGroups) break;
		}
		return true;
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
		var parts = t.gameObject.GetComponents<Component>().Skip(1).Select(Describe);
		var group = t.GetComponent<CanvasGroup>();
		text.AppendLine(path + "  [" + string.Join(", ", parts) + "]" + (group != null && group.alpha == 0 ? " (hidden)" : ""));
		foreach (Transform child in t) Describe(child, path, text);
	}

	static string Describe(Component c)
	{
		var label = c as UnityEngine.UI.Text;
		if (label != null) return "Text \"" + label.text + "\"";
		var image = c as UnityEngine.UI.RawImage;
		if (image != null && image.texture != null) return "RawImage " + image.texture.width + "x" + image.texture.height;
		var toggle = c as UnityEngine.UI.Toggle;
		if (toggle != null) return "Toggle " + (toggle.isOn ? "on" : "off");
		var web = c as UniWebView;
		if (web != null) return "UniWebView " + web.Url + (web.Visible ? "" : " (hidden)");
		return c.GetType().Name;
	}
}
