/*
 * Plays Unity's part for the app: its folders, the scenes and prefabs, the frame loop, and the
 * user's typed commands in place of the screen and touch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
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
			case "hold":
				int space = rest.LastIndexOf(' ');
				Hold(rest.Substring(0, space), double.Parse(rest.Substring(space + 1), System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "track":
				int last = rest.LastIndexOf(' ');
				Track(rest.Substring(0, last), rest.Substring(last + 1) == "found");
				break;
			case "net":
				DeviceNetwork.Change(int.Parse(rest));
				break;
			case "send":
				Handle(() => ObdaZa.MessageCenter.Instance.SendMsg(new ObdaZa.MessageBase(ushort.Parse(rest))));
				break;
			default:
				Log("unknown command: " + line);
				break;
		}
	}

	/// <summary>The active object at path (root/child/..., as ui shows it): a step "name[n]" is the n-th
	/// active object of that name at its level.</summary>
	public static GameObject Find(string path)
	{
		var level = Roots();
		GameObject found = null;
		foreach (string step in path.Trim('/').Split('/'))
		{
			var numbered = Regex.Match(step, @"^(.*)\[(\d+)\]$");
			string name = numbered.Success ? numbered.Groups[1].Value : step;
			int n = numbered.Success ? int.Parse(numbered.Groups[2].Value) : 1;
			found = level.Where(go => go.name == name && go.activeInHierarchy).Skip(n - 1).FirstOrDefault();
			if (found == null) return null;
			level = found.transform.Cast<Transform>().Select(t => t.gameObject);
		}
		return found;
	}

	static IEnumerable<GameObject> Roots()
	{
		return Enumerable.Range(0, SceneManager.sceneCount).SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects());
	}

	// As Unity's event system does, an exception in a handler is logged and the player goes on.
	static void Handle(Action action)
	{
		try
		{
			action();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}
	}

	/// <summary>A touch on the object at path: a Button's click or a Toggle's switch,
	/// if no CanvasGroup above it hides it from touches.</summary>
	public static void Click(string path)
	{
		var go = Find(path);
		if (go == null || !Touchable(go.transform))
		{
			Log("nothing to click at " + path);
			return;
		}
		Log("click " + path);
		var button = go.GetComponent<UnityEngine.UI.Button>();
		var toggle = go.GetComponent<UnityEngine.UI.Toggle>();
		Handle(() =>
		{
			if (button != null) button.onClick.Invoke();
			else if (toggle != null) toggle.isOn = !toggle.isOn;
		});
	}

	/// <summary>A touch held on the object at path for that many seconds: pointer down and, after
	/// the frames, pointer up, on the nearest handlers at or above it, as uGUI's event system sends them.</summary>
	public static void Hold(string path, double seconds)
	{
		var go = Find(path);
		if (go == null || !Touchable(go.transform))
		{
			Log("nothing to hold at " + path);
			return;
		}
		Log("hold " + path);
		var at = go.transform;
		while (at.parent != null && at.gameObject.GetComponents<IPointerDownHandler>().Length == 0) at = at.parent;
		var data = new PointerEventData();
		foreach (var handler in at.gameObject.GetComponents<IPointerDownHandler>()) Handle(() => handler.OnPointerDown(data));
		Run(seconds);
		foreach (var handler in at.gameObject.GetComponents<IPointerUpHandler>()) Handle(() => handler.OnPointerUp(data));
	}

	/// <summary>The AR camera sees (found) or loses the image target of that name in the loaded scenes.</summary>
	public static void Track(string target, bool found)
	{
		foreach (var trackable in Vuforia.TrackerManager.Instance.GetStateManager().GetTrackableBehaviours())
			if (trackable.TrackableName == target)
				Handle(() => trackable.OnTrackerUpdate(found ? Vuforia.TrackableBehaviour.Status.TRACKED : Vuforia.TrackableBehaviour.Status.NO_POSE));
	}

	/// <summary>Types text into the InputField at path, then ends the edit.</summary>
	public static void Type(string path, string text)
	{
		var go = Find(path);
		var field = go == null || !Touchable(go.transform) ? null : go.GetComponent<UnityEngine.UI.InputField>();
		if (field == null)
		{
			Log("no input field at " + path);
			return;
		}
		Handle(() =>
		{
			field.text = text;
			field.onEndEdit.Invoke(text);
		});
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
		foreach (var root in Roots()) Describe(root.transform, "", text);
		return text.ToString();
	}

	static void Describe(Transform t, string path, StringBuilder text)
	{
		if (!t.gameObject.activeInHierarchy) return;
		// The n-th active object of a name at its level (n > 1) is told apart as name[n].
		var level = t.parent != null ? t.parent.Cast<Transform>() : Roots().Select(go => go.transform);
		int n = level.TakeWhile(other => other != t).Count(other => other.name == t.name && other.gameObject.activeInHierarchy) + 1;
		path = path + "/" + t.name + (n > 1 ? "[" + n + "]" : "");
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
		var field = c as UnityEngine.UI.InputField;
		if (field != null) return "InputField \"" + field.text + "\"";
		var onOff = c as SwitchMsgUI;
		if (onOff != null) return "SwitchMsgUI (knob at x " + onOff.slider.localPosition.x + ")";
		var renderer = c as Renderer;
		if (renderer != null && !renderer.enabled) return c.GetType().Name + " (off)";
		var web = c as UniWebView;
		if (web != null) return "UniWebView " + web.Url + (web.Visible ? "" : " (hidden)");
		return c.GetType().Name;
	}
}
