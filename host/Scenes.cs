/*
 * The built-in scenes and prefabs as Unity would load them: each object the code looks up, with the
 * components and serialized fields it needs. No scene file is written; these are their layouts.
 */
using System;
using System.Collections.Generic;
using EzStoryboard.Player;
using ObdaZa;
using SimpleSQL;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Scenes
{
	public static void Register()
	{
		Engine.Scenes[Player.BootScene] = Boot;
		Engine.Scenes["mainSceneugui"] = MainScene;
		Engine.Scenes["BrowserSceneugui"] = BrowserScene;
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
		// A sub-app's item in the bookshelf (SubAppUI) and the looks of an item not yet installed
		// (blank placeholders).
		Engine.Resources["Prefabs/controllers/UI/subappui"] = SubAppItem();
		Engine.Resources["Shaders/grey"] = new Material(Shader.Find("UI/Grey")) { name = "grey" };
		Engine.Resources["Shaders/normal"] = new Material(Shader.Find("UI/Default")) { name = "normal" };
	}

	// The boot scene: MessageCenter, and the app's global controllers, inactive until it has set up
	// the managers and activates them (its OnFinishActiveList).
	static void Boot()
	{
		var center = new GameObject("MessageCenter").AddComponent<MessageCenter>();
		center.OnFinishActiveList.Add(Global<BrowserApplicationCtrl>("BrowserApplicationCtrl"));
		// The device's messages (network state) and the canvas of prompts that outlive scene changes.
		center.OnFinishActiveList.Add(Global<NativeDataController>("NativeDataController"));
		center.OnFinishActiveList.Add(SystemCanvas());
		// The local config and the database: this version's database file (ExtConfig.sqlversion names
		// it) and the previous version's, which is merged into it.
		var data = Global<BrowserDataController>("BrowserDataController");
		data.GetComponent<SimpleSQLManager>().workingName = "browser_v2.db";
		data.AddComponent<SimpleSQLManager>().workingName = "browser_v1.db";
		center.OnFinishActiveList.Add(data);
		// The installed packets' configs, the users and their sign-in.
		foreach (var type in new[] { typeof(PacketDataController), typeof(UserInfoController), typeof(AdminUserDataController),
			typeof(GuestUserDataController), typeof(WXUserDataController), typeof(NetWXUserController) })
			center.OnFinishActiveList.Add(Global(type));
		center.OnFinishActiveList.Add(Global<XluaHotfixCtrl>("XluaHotfixCtrl"));
		// The orders, tasks and downloads, the unpacking, the sub-app resources and lists, the update
		// checks of the host app and of the sub-apps.
		foreach (var type in new[] { typeof(OrderCenterController), typeof(ResDownloadOrderCtrl), typeof(StreamDownOrderCtrl),
			typeof(ResLoadOrderCtrl), typeof(ResDownloadCtrl), typeof(ResourceTaskCtrl), typeof(PacketResCtrl),
			typeof(SubAppResCtrl), typeof(AppHotfixCtrl), typeof(ResModifyOrderCtrl), typeof(ApplicationResCtrl),
			typeof(PacketResHotfixCtrl) })
			center.OnFinishActiveList.Add(Global(type));
		// NetAppInfoController does not keep itself across scenes: it sits on the sub-app list's object.
		var subApps = Global(typeof(SubAppDataController));
		subApps.AddComponent<NetAppInfoController>();
		center.OnFinishActiveList.Add(subApps);
	}

	// The login screen: the pictures' pager and the login buttons, hidden until MainLayerUI shows
	// them. The admin button calls MainLayerUI.AdminLogin, as the scene's click event would.
	static void MainScene()
	{
		Controller<MainSceneController>("MainSceneController");
		var layer = Controller<MainLayerUI>("MainLayer");
		var panel = Node(layer.transform, "Panel");
		var snap = Child(panel, "ScrollSnap", typeof(MsgUIBehaviour), typeof(ScrollSnap));
		for (int i = 1; i <= 4; i++) Node(snap.transform, "page" + i);
		Hide(Labelled(panel, "GuestLoginButton", "游客登录"));
		Hide(Labelled(panel, "WXLoginButton", "微信登录"));
		Labelled(panel, "AdminLoginButton", "管理员登录").GetComponent<Button>().onClick.AddListener(layer.AdminLogin);
	}

	// The bookshelf's menu (user name, head image, log out, the only-Wi-Fi switch, version) and the
	// yes/no dialog, closed.
	static void BrowserScene()
	{
		Controller<BrowserSceneController>("BrowserSceneController");
		var menu = new GameObject("Menu");
		var title = Node(menu.transform, "title");
		Child(title, "username", typeof(MsgUIBehaviour), typeof(Text), typeof(Button));
		Child(Node(title, "userimg"), "img", typeof(MsgUIBehaviour), typeof(RawImage));
		var domain = Node(Node(menu.transform, "content"), "userdomain");
		Labelled(domain, "LogoutButton", "切换账号");
		Labelled(domain, "helpButton", "帮助");
		Labelled(domain, "QAButton", "常见问题");
		var wifi = Child(domain, "OnlyWiFiSwitch", typeof(RectTransform), typeof(Button));
		((RectTransform)wifi.transform).sizeDelta = new Vector2(120, 60);
		var knob = Child(wifi.transform, "slider", typeof(RectTransform));
		((RectTransform)knob.transform).sizeDelta = new Vector2(50, 50);
		var onlywifi = wifi.AddComponent<SwitchMsgUI>();
		onlywifi.key = "OnlyWiFiDown";
		onlywifi.slider = (RectTransform)knob.transform;
		onlywifi.spacing = 5;
		onlywifi.maxOn = true;
		onlywifi.defaultValue = 1;
		var version = Labelled(Node(menu.transform, "buttom"), "versionButton", "");
		Child(version.transform, "tip").SetActive(false);
		menu.AddComponent<MenuUI>();

		SubAppPanel();
		UpdatePanel();
		CustomSubAppPanel();

		var dialog = new GameObject("DialogTip", typeof(CanvasGroup));
		Hide(dialog);
		var div = Node(dialog.transform, "div");
		Child(div, "errortitle", typeof(MsgUIBehaviour), typeof(Text));
		Child(div, "errormsg", typeof(MsgUIBehaviour), typeof(Text));
		Labelled(div, "YesButton", "");
		Labelled(div, "NoButton", "");
		dialog.AddComponent<DialogTipUI>();
		// The dialog's buttons close it as well, as the scene's click events do.
		var tip = dialog.GetComponent<DialogTipUI>();
		foreach (var answer in new[] { "div/YesButton", "div/NoButton" })
			dialog.transform.Find(answer).GetComponent<Button>().onClick.AddPersistentListener(() => tip.close());
		BrowserPanels();
	}

	// The system canvas, kept across scenes: its spinning image, the loading spinner shown while a
	// sub-app opens and the prompt to turn the device before a scene of another orientation, closed.
	static GameObject SystemCanvas()
	{
		var canvas = new GameObject("SystemBgCanvas", typeof(Canvas));
		canvas.SetActive(false);
		Child(canvas.transform, "Image", typeof(Image));
		var loading = Child(canvas.transform, "LoadingPanel", typeof(CanvasGroup));
		Hide(loading);
		Child(loading.transform, "Image", typeof(Image));
		loading.AddComponent<LoadingPanel>();
		var turn = Child(canvas.transform, "ScreenOrientationPanel", typeof(CanvasGroup), typeof(Image));
		Hide(turn);
		Child(turn.transform, "RawImage", typeof(RawImage));
		Child(turn.transform, "Text", typeof(Text)).GetComponent<Text>().text = "请旋转手机";
		turn.AddComponent<ScreenOrientationPanelUI>();
		canvas.AddComponent<SystemBgCanvas>();
		return canvas;
	}

	// The bookshelf's canvas, scaled to the screen's orientation: the main panel (BrowserMainPanelUI)
	// with its title (its text, the delete mode's cancel, the web view's back), its tabs (the shop tab,
	// for users other than guests, opens the web view's panel) and the list of sub-apps, help, Q&A, the permissions
	// prompt, the toast and a tip, each closed; their close buttons close them as the scene's click
	// events do.
	static void BrowserPanels()
	{
		var canvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler));
		canvas.AddComponent<CanvasUIBehaviour>().matchHeight = 0f;
		var main = Child(canvas.transform, "BrowserMainPanel", typeof(RectTransform));
		var title = Child(main.transform, "titlePanel", typeof(RectTransform), typeof(MsgUIBehaviour));
		Child(title.transform, "text", typeof(MsgUIBehaviour), typeof(Text)).GetComponent<Text>().text = "我的书架";
		Hide(Labelled(title.transform, "cancle", "取消"));
		Hide(Labelled(title.transform, "Back", "返回"));
		var bottom = Child(main.transform, "bottomPanel", typeof(RectTransform), typeof(MsgUIBehaviour), typeof(ToggleGroup));
		foreach (var tab in new[] { "CloudButton", "ShopButton", "SettingButton" })
			Child(bottom.transform, tab, typeof(Toggle)).GetComponent<Toggle>().group = bottom.GetComponent<ToggleGroup>();
		bottom.transform.Find("CloudButton").GetComponent<Toggle>().isOn = true;
		bottom.transform.Find("ShopButton").gameObject.SetActive(false);
		SubAppList(main.transform);
		main.AddComponent<BrowserMainPanelUI>();

		var web = Child(canvas.transform, "WebViewPanel", typeof(RectTransform));
		((RectTransform)web.transform).sizeDelta = new Vector2(1080, 1600);
		var error = Child(web.transform, "error", typeof(MsgUIBehaviour));
		Hide(error);
		Labelled(error.transform, "Button", "重新加载");
		web.AddComponent<UniWebViewUI>();

		Panel<HelpPanelUI>(canvas.transform, "HelpPanel", "CloseButton");
		var qa = Panel<QAPanelUI>(canvas.transform, "QAPanel", "CloseButton");
		Labelled(qa.transform, "CopyButton", "复制QQ号");
		Labelled(qa.transform, "CallButton", "拨打电话");
		var auth = Panel<AuthPanelUI>(canvas.transform, "AuthPanel", "buttom/CloseButton");
		Labelled(auth.transform.Find("buttom"), "SettingButton", "去设置");

		var toast = Child(canvas.transform, "NotifyTips", typeof(CanvasGroup));
		Hide(toast);
		var tap = Child(toast.transform, "Button", typeof(Button));
		Child(tap.transform, "errormsg", typeof(Text));
		var notify = toast.AddComponent<NotifyTipsUI>();
		tap.GetComponent<Button>().onClick.AddPersistentListener(() => notify.close());

		var hint = Child(canvas.transform, "CustomTips", typeof(CanvasGroup));
		Hide(hint);
		var box = Child(hint.transform, "anim", typeof(CanvasGroup));
		var tips = hint.AddComponent<CustomTipsUI>();
		tips.id = 32944;
		tips.animctrl = box;
		tips.title = Child(box.transform, "title", typeof(Text)).GetComponent<Text>();
		tips.message = Child(box.transform, "message", typeof(Text)).GetComponent<Text>();
	}

	// A closed panel whose button at closePath closes it.
	static T Panel<T>(Transform parent, string name, string closePath) where T : PanelUIBehaviour
	{
		var go = Child(parent, name, typeof(CanvasGroup));
		Hide(go);
		var panel = go.AddComponent<T>();
		var at = go.transform;
		var steps = closePath.Split('/');
		for (int i = 0; i < steps.Length - 1; i++) at = Node(at, steps[i]);
		Labelled(at, steps[steps.Length - 1], "关闭").GetComponent<Button>().onClick.AddPersistentListener(() => panel.close());
		return panel;
	}

	// The bookshelf (SubAppUI): a scroll view whose content holds the sub-apps' items, the pull-down
	// refresh sign and the no-list message with its button.
	static void SubAppList(Transform parent)
	{
		var view = Child(parent, "Scroll View", typeof(RectTransform), typeof(ScrollRect));
		var viewport = Node(view.transform, "Viewport");
		view.GetComponent<ScrollRect>().content = (RectTransform)Child(viewport, "content", typeof(RectTransform), typeof(GridLayoutGroup)).transform;
		var error = Child(viewport, "error", typeof(MsgUIBehaviour));
		Hide(error);
		Child(error.transform, "errormsg", typeof(MsgUIBehaviour), typeof(Text));
		Labelled(error.transform, "Button", "");
		var refresh = Child(view.transform, "refreshport", typeof(MsgUIBehaviour));
		Hide(refresh);
		Child(refresh.transform, "anim", typeof(Animator));
		view.AddComponent<SubAppUI>();
	}

	// A sub-app's detail panel (SubAppPanelCtrl), closed: its texts, icon and introduction, and the
	// download, start and update buttons with the download bar.
	static void SubAppPanel()
	{
		var panel = new GameObject("SubAppPanel", typeof(CanvasGroup), typeof(ScrollRect));
		Hide(panel);
		Labelled(Node(panel.transform, "title"), "backButton", "返回");
		var bottom = Node(panel.transform, "bottom");
		var downButton = Child(bottom, "DownButton", typeof(RectTransform), typeof(MsgUIBehaviour), typeof(Button));
		Child(downButton.transform, "Text", typeof(Text)).GetComponent<Text>().text = "下载";
		Hide(Labelled(bottom, "StartButton", "开始"));
		Hide(Labelled(bottom, "UpdateButton", "更新"));
		var down = Child(bottom, "downmodel", typeof(MsgUIBehaviour));
		Hide(down);
		var bar = Child(down.transform, "downloadProgressBar", typeof(MsgUIBehaviour), typeof(Slider));
		Child(bar.transform, "FillArea", typeof(Image));
		Child(down.transform, "progresssize", typeof(MsgUIBehaviour), typeof(Text));
		foreach (var name in new[] { "pausedownButton", "resumedownButton", "replayButton" })
			Hide(Labelled(down.transform, name, ""));
		Labelled(down.transform, "stopdownButton", "");
		Child(Node(panel.transform, "preview"), "list", typeof(MsgUIBehaviour));
		var content = Node(Node(panel.transform, "viewport"), "content");
		var info = Node(content, "info");
		foreach (var part in new[] { "text", "anim" })
		{
			var texts = Child(info, part, typeof(MsgUIBehaviour));
			foreach (var name in new[] { "SubApptitle", "subappversion", "subappsize", "subappreleaseid", "subappreleasedate", "subappauthorname" })
				Child(texts.transform, name, typeof(Text));
		}
		Child(info, "icon", typeof(RectTransform), typeof(MsgUIBehaviour), typeof(RawImage));
		Child(info, "t_icon", typeof(RectTransform));
		Child(Node(Node(content, "insScrollView"), "Viewport"), "intruduction", typeof(MsgUIBehaviour), typeof(Text));
		panel.AddComponent<SubAppPanelCtrl>();
	}

	// The update panel (UpdatePanelUI), closed: the release note and the update button.
	static void UpdatePanel()
	{
		var panel = new GameObject("UpdatePanel", typeof(CanvasGroup));
		Hide(panel);
		var content = Node(panel.transform, "content");
		Child(Node(Node(content, "insScrollView"), "Viewport"), "intruduction", typeof(MsgUIBehaviour), typeof(Text));
		Labelled(Node(panel.transform, "bottom"), "UpdateButton", "更新");
		panel.AddComponent<UpdatePanelUI>();
	}

	// The test mode's own list (CustomSubAppPanelUI), closed: the bucket URL, the app ids and submit.
	static void CustomSubAppPanel()
	{
		var panel = new GameObject("CustomSubAppPanel", typeof(CanvasGroup));
		Hide(panel);
		var list = Node(panel.transform, "list");
		Child(list, "UriInputField", typeof(MsgUIBehaviour), typeof(InputField));
		Child(list, "SubAppidInputField", typeof(MsgUIBehaviour), typeof(InputField));
		Labelled(panel.transform, "SubmitButton", "提交");
		panel.AddComponent<CustomSubAppPanelUI>();
	}

	// The bookshelf's item (SubAppMsgUI): icon, name, and the overlays of a download, an unpack, an
	// error and the delete mode, hidden.
	static GameObject SubAppItem()
	{
		var item = Engine.CreateAsset("subappui");
		item.AddComponent<CanvasGroup>();
		var ui = item.AddComponent<SubAppMsgUI>();
		ui.icon = Child(item.transform, "icon", typeof(RawImage));
		ui.button = ui.icon.AddComponent<Button>();
		ui.nametext = Child(item.transform, "name", typeof(Text)).GetComponent<Text>();
		ui.downmodel = Overlay(item, "downmodel");
		ui.progressBar = Child(ui.downmodel.transform, "progress", typeof(Image)).GetComponent<Image>();
		ui.decompressmodel = Overlay(item, "decompressmodel");
		ui.ziptotalsize = Child(ui.decompressmodel.transform, "total", typeof(Text)).GetComponent<Text>();
		ui.curzipsize = Child(ui.decompressmodel.transform, "current", typeof(Text)).GetComponent<Text>();
		ui.errormodel = Overlay(item, "errormodel");
		Child(ui.errormodel.transform, "message", typeof(Text));
		ui.delmodel = Overlay(item, "delmodel");
		Labelled(ui.delmodel.transform, "delButton", "删除");
		return item;
	}

	static CustomUIBehaviour Overlay(GameObject item, string name)
	{
		var go = Child(item.transform, name, typeof(CanvasGroup), typeof(CustomUIBehaviour));
		Hide(go);
		return go.GetComponent<CustomUIBehaviour>();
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

	static Transform Node(Transform parent, string name)
	{
		return Child(parent, name).transform;
	}

	static GameObject Child(Transform parent, string name, params Type[] components)
	{
		// Components first: a RectTransform takes the place of the Transform before it is parented.
		var go = new GameObject(name, components);
		go.transform.SetParent(parent, false);
		return go;
	}

	// A button found by path (MsgUIBehaviour), with its label in a child Text.
	static GameObject Labelled(Transform parent, string name, string label)
	{
		var go = Child(parent, name, typeof(MsgUIBehaviour), typeof(Button));
		Child(go.transform, "Text", typeof(Text)).GetComponent<Text>().text = label;
		return go;
	}

	static void Hide(GameObject go)
	{
		var group = go.GetComponent<CanvasGroup>() ?? go.AddComponent<CanvasGroup>();
		group.alpha = 0;
		group.blocksRaycasts = false;
	}
}
