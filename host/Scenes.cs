/*
 * The built-in scenes and prefabs as Unity would load them: each object the code looks up, with the
 * components and serialized fields it needs. No scene file is written; these are their layouts.
 */
using System.Collections.Generic;
using EzStoryboard.Player;
using ObdaZa;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Engine.Scenes[Player.BootScene] = Boot;
		Engine.Scenes["mainSceneugui"] = () => Controller<MainSceneController>("MainSceneController");
		Engine.Scenes["BrowserSceneugui"] = () => Controller<BrowserSceneController>("BrowserSceneController");
		Engine.Scenes["ExtendScene"] = ExtendScene;
		// The bus's root survives scene changes like the global controllers do.
		var system = Engine.CreateAsset("MessageSystem");
		system.AddComponent<InstanceMonoBehavior>();
		Engine.Resources["Prefabs/MessageSystem"] = system;
		var center = Engine.CreateAsset("MessageCenter");
		center.AddComponent<MessageCenter>();
		Engine.Resources["Prefabs/MessageCenter"] = center;
		// The model ExtendSceneActiveState puts in an opened sub-app (a blank placeholder).
		Engine.Resources["Prefabs/controllers/model/StandardCube"] = Engine.CreateAsset("StandardCube");
		// XLuaLoader.Instance's prefab, when no scene holds a GameObject "XLuaLoader".
		Engine.Resources["Prefabs/controllers/hotfix/XluaLoader"] = Engine.CreateAsset("XluaLoader").AddComponent<XLuaLoader>();
	}

	// The boot scene: MessageCenter, and the app's global controllers, inactive until it has set up
	// the managers and activates them (its OnFinishActiveList).
	static void Boot()
	{
		var center = new GameObject("MessageCenter").AddComponent<MessageCenter>();
		center.OnFinishActiveList.Add(Global<BrowserApplicationCtrl>("BrowserApplicationCtrl"));
		center.OnFinishActiveList.Add(Global<XluaHotfixCtrl>("XluaHotfixCtrl"));
		// The orders, tasks and downloads, the sub-app resources and lists, the host app's update check.
		foreach (var type in new[] { typeof(OrderCenterController), typeof(ResDownloadOrderCtrl), typeof(StreamDownOrderCtrl),
			typeof(ResLoadOrderCtrl), typeof(ResDownloadCtrl), typeof(ResourceTaskCtrl), typeof(PacketResCtrl),
			typeof(SubAppResCtrl), typeof(AppHotfixCtrl) })
			center.OnFinishActiveList.Add(Global(type));
		// NetAppInfoController does not keep itself across scenes: it sits on the sub-app list's object.
		var subApps = Global(typeof(SubAppDataController));
		subApps.AddComponent<NetAppInfoController>();
		center.OnFinishActiveList.Add(subApps);
	}

	// The frame of an opened sub-app: its controller, the AR camera (started by ExtendSceneActiveState)
	// and "Main Storyboard" with the storyboard player. The player's path is given when a sub-app
	// opens, so it loads nothing on its own start.
	static void ExtendScene()
	{
		Controller<ExtendSceneController>("ExtendSceneController");
		var camera = new GameObject("ARCamera").AddComponent<Vuforia.VuforiaBehaviour>();
		camera.gameObject.AddComponent<Camera>();
		camera.enabled = false;
		new GameObject("Main Storyboard").AddComponent<EzStoryboardPlayer>().AutoLoad = false;
	}

	static GameObject Global<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<T>();
		return go;
	}

	static GameObject Global(System.Type type)
	{
		var go = new GameObject(type.Name);
		go.SetActive(false);
		go.AddComponent(type);
		return go;
	}

	static T Controller<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}
}
