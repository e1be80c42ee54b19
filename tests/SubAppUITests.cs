// The bookshelf through the host's scenes and clicks: the list and a sub-app's detail panel, its
// install from the panel with the list item and the panel following it, its uninstall from the
// list's delete mode, the installed sub-app opened from its start button with its Lua scripts,
// error message and back button, and the test mode's own list of a bucket and app ids.
using System;
using System.IO;
using System.Linq;
using ObdaZa;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SubAppUITests : IDisposable
{
	const string Item = "Canvas/BrowserMainPanel/Scroll View/Viewport/content/subappui(Clone)";
	const string Info = "SubAppPanel/viewport/content/info/text/";

	/// <summary>
	/// xUnit calls Dispose after each test, which restores the test mode flag, the WeChat account
	/// and LAN reachability that some tests change, so the next test starts from these values.
	/// </summary>
	public void Dispose()
	{
		ExtConfig.ISTEST = 0;
		WeChatApp.Account = "wxuser";
		Application.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	/// <summary>
	/// beforeLogin runs through Net.StartApp before the login button is used. The wait for the
	/// first item's name is not asserted; each test checks the list itself.
	/// </summary>
	static void LogIn(Action beforeLogin = null, string login = "GuestLoginButton")
	{
		Net.StartApp(login, null, beforeLogin);
		// Text gives null while the item is missing, so both null and an empty name keep the wait
		// going.
		Net.Until(() => Text(Item + "/name") != "" && Text(Item + "/name") != null, 5);
	}

	/// <summary>
	/// Returns null for a missing object instead of throwing, which lets waits poll before the
	/// object exists.
	/// </summary>
	static string Text(string path)
	{
		var go = GameObject.Find(path);
		return go == null ? null : go.GetComponent<Text>().text;
	}

	/// <summary>
	/// A panel counts as shown only at full alpha. A missing object throws here.
	/// </summary>
	static bool Shown(string path)
	{
		return GameObject.Find(path).GetComponent<CanvasGroup>().alpha == 1;
	}

	[Fact]
	public void TheDetailPanelShowsASubAppAndInstallsIt()
	{
		LogIn();
		var item = GameObject.Find(Item).GetComponent<SubAppMsgUI>();
		var panel = GameObject.Find("SubAppPanel").GetComponent<SubAppPanelCtrl>();
		Assert.Equal("Demo (free)", Text(Item + "/name"));
		// A listed sub-app that is not installed starts in cloud state.
		Assert.Equal((ushort)SubAppUIState.cloud, item.getCurState());

		Player.Click(Item + "/icon");
		Player.Settle();
		Assert.True(Shown("SubAppPanel"));
		// The six info texts are read in this order and compared with the labelled values.
		Assert.Equal(new[] { "Demo (free)", "版本:1.0", "大小:40KB", "书号:ISBN 978-0-00-000001-1", "出版时间:2019-05-01", "作者:Demo Press" },
			new[] { "SubApptitle", "subappversion", "subappsize", "subappreleaseid", "subappreleasedate", "subappauthorname" }.Select(n => Text(Info + n)));
		Assert.StartsWith("A free demo book", Text("SubAppPanel/viewport/content/insScrollView/Viewport/intruduction"));
		Assert.Equal(48, GameObject.Find("SubAppPanel/viewport/content/info/icon").GetComponent<RawImage>().texture.width);
		Assert.Equal((ushort)SubAppPanelStateID.cloudState, panel.getCurState());
		Player.Click("SubAppPanel/title/backButton");
		Player.Settle();
		// The back button closes the panel. Reopening it returns to cloudState, so the state is
		// set again each time the panel opens.
		Assert.Equal((ushort)SubAppPanelStateID.closeState, panel.getCurState());
		Player.Click(Item + "/icon");
		Player.Settle();
		Assert.Equal((ushort)SubAppPanelStateID.cloudState, panel.getCurState());

		Player.Click("SubAppPanel/bottom/DownButton");
		// The download and unpack run after the click, so the panel state is polled until it
		// becomes local. The list item follows within 2.
		Assert.True(Net.Until(() => panel.getCurState() == (ushort)SubAppPanelStateID.localState));
		Assert.True(Shown("SubAppPanel/bottom/StartButton"));
		Assert.True(Net.Until(() => item.getCurState() == (ushort)SubAppUIState.loacl, 2));
		// The install leaves demo_free's config file, its packet entry and its app record in
		// place.
		Assert.True(File.Exists(Config.packetidToConfigPath("demo_free")));
		var config = DBHelper.GetPacketsDic()["demo_free"];
		Assert.True(config.Tags.hasType(303));
		Assert.Equal(0, config.issupportar);
		Assert.Equal(2, DBHelper.GetSingleAppByAppID("demo_free").type);
	}

	[Fact]
	public void TheStartButtonOpensAnInstalledSubAppsScene()
	{
		LogIn();
		Player.Click(Item + "/icon");
		Player.Settle();
		var panel = GameObject.Find("SubAppPanel").GetComponent<SubAppPanelCtrl>();
		Player.Click("SubAppPanel/bottom/DownButton");
		Assert.True(Net.Until(() => panel.getCurState() == (ushort)SubAppPanelStateID.localState));

		Player.Click("SubAppPanel/bottom/StartButton");
		// Waits until the storyboard player has been given demo_free's cache folder, which happens
		// only once the sub-app's scene is up.
		Assert.True(Net.Until(() => GameObject.Find("Main Storyboard") != null
			&& GameObject.Find("Main Storyboard").GetComponent<EzStoryboard.Player.EzStoryboardPlayer>().Path == Config.packetidToCachePath("demo_free"), 10));
		// The package's Lua: its xlua.bundle's scripts in place of the scene's own. MainController's,
		// woken with the storyboard's path, plays the package's story.qsc (which renames Prop); Lua's
		// starts the loader's lua/main.lua, which keeps the title and wires the back and error buttons.
		Assert.True(Net.Until(() => GameObject.Find("Prop (played)") != null, 2));
		Assert.Equal("Demo (free)", XLuaLoader.Instance.GetData("title"));
		Player.Click("ErrorButton");
		// GameObject.Find does not return inactive objects, so the error behaviour is reached
		// through its parent's transform.
		Assert.True(GameObject.Find("ErrorController").transform.Find("LuaBehavior_Error").gameObject.activeSelf);

		// The back button returns to the bookshelf, where the list item appears again.
		Player.Click("BackButton");
		Player.Settle();
		Assert.True(Net.Until(() => GameObject.Find(Item) != null, 5));
	}

	[Fact]
	public void MobileDataPausesADownloadWhenOnlyWiFiIsAllowedAndItResumesOnWiFi()
	{
		LogIn();
		string archive = Config.packetidToTempPath("demo_free") + "demo_free_android.7z";
		var panel = GameObject.Find("SubAppPanel").GetComponent<SubAppPanelCtrl>();
		Player.Click(Item + "/icon");
		Player.Settle();
		Player.Click("SubAppPanel/bottom/DownButton");
		// Waits for the first bytes so that the network change below hits a download already in
		// progress.
		Assert.True(Net.Until(() => Net.Length(archive) > 0));

		// The network change is applied during the download, and the panel moves to
		// pendingDownState.
		Player.Execute("net 2");
		Assert.True(Net.Until(() => panel.getCurState() == (ushort)SubAppPanelStateID.pendingDownState, 3));
		long paused = Net.Length(archive);
		// A wait that never succeeds serves as a one-second pause, and its result is ignored. The
		// archive's length must not grow during it.
		Net.Until(() => false, 1);
		Assert.Equal(paused, Net.Length(archive));

		Player.Execute("net 1");
		// After the network is switched back, resuming takes the download on to the installed
		// state.
		Player.Click("SubAppPanel/bottom/downmodel/resumedownButton");
		Assert.True(Net.Until(() => panel.getCurState() == (ushort)SubAppPanelStateID.localState));
	}

	[Fact]
	public void AFailedDownloadShowsThePanelsErrorStateWhoseButtonsRetryAndStopIt()
	{
		// The account is set before login, and for it the list shows Book Two.
		LogIn(() => WeChatApp.Account = "wxtwo", "WXLoginButton");
		var panel = GameObject.Find("SubAppPanel").GetComponent<SubAppPanelCtrl>();
		var item = GameObject.Find(Item).GetComponent<SubAppMsgUI>();
		Player.Click(Item + "/icon");
		Player.Settle();
		Assert.Equal("Book Two", Text(Info + "SubApptitle"));

		// The release's archive is not on the server: the task is tried again, then reported.
		var down = Net.Listen<DownloadManager>((ushort)DownloadMSG.Msg_Down_Single_Error);
		Player.Click("SubAppPanel/bottom/DownButton");
		Assert.True(Net.Until(() => panel.getCurState() == (ushort)SubAppPanelStateID.errorState));
		// Single() requires exactly one error message for the first attempt, including its retry.
		var task = down.Values<HttpDownTask>((ushort)DownloadMSG.Msg_Down_Single_Error).Single();
		Assert.Equal(0, task.autoresettime);
		Assert.Equal(DownloaderErrorID.httperror, task.errorid);
		Assert.Equal(SubAppBean.ERROR, item.data.type);
		Assert.Equal(TipString.errors.HTTP_ERROR, item.data.errorbean.message);
		Assert.Equal("发生错误", Text("SubAppPanel/bottom/downmodel/progresssize"));

		Player.Click("SubAppPanel/bottom/downmodel/resumedownButton");
		// Each resume produces one more error message, and the panel stays in errorState.
		Assert.True(Net.Until(() => down.Count((ushort)DownloadMSG.Msg_Down_Single_Error) == 2 && panel.getCurState() == (ushort)SubAppPanelStateID.errorState));
		Player.Click("SubAppPanel/bottom/downmodel/stopdownButton");
		Player.Settle();
		// Stopping asks for confirmation, and after yes the panel goes back to cloudState with its
		// download button.
		Player.Click("DialogTip/div/YesButton");
		Assert.True(Net.Until(() => panel.getCurState() == (ushort)SubAppPanelStateID.cloudState, 3));
		Assert.True(Shown("SubAppPanel/bottom/DownButton"));
	}

	[Fact]
	public void ALongPressAndTheDeleteButtonUninstallASubApp()
	{
		LogIn();
		var item = GameObject.Find(Item).GetComponent<SubAppMsgUI>();
		Player.Click(Item + "/icon");
		Player.Settle();
		Player.Click("SubAppPanel/bottom/DownButton");
		Assert.True(Net.Until(() => item.getCurState() == (ushort)SubAppUIState.loacl));
		// The panel is closed so the list item can be held.
		Player.Click("SubAppPanel/title/backButton");

		// Holding the item for one second puts it into delete mode with its delete overlay shown.
		Player.Execute("hold " + Item + " 1");
		Assert.Equal((ushort)SubAppUIState.del, item.getCurState());
		Assert.True(Shown(Item + "/delmodel"));
		Player.Click(Item + "/delmodel/delButton");
		Player.Settle();
		Player.Click("DialogTip/div/YesButton");
		Assert.True(Net.Until(() => item.getCurState() == (ushort)SubAppUIState.cloud, 3));

		// Uninstalling removes the cache folder, the version list, the app record and the packet
		// entry.
		Assert.False(Directory.Exists(Config.packetidToCachePath("demo_free")));
		Assert.False(File.Exists(Config.packetidToVerInfoPath("demo_free")));
		Assert.Null(DBHelper.GetSingleAppByAppID("demo_free"));
		Assert.False(DBHelper.GetPacketsDic().ContainsKey("demo_free"));
	}

	[Fact]
	public void InTestModeABucketAndAppIdsTypedInListThoseSubApps()
	{
		// With the test flag set before login, the custom panel for a bucket url and app ids
		// appears.
		LogIn(() => ExtConfig.ISTEST = 1);
		Assert.True(Shown("CustomSubAppPanel"));

		Player.Type("CustomSubAppPanel/list/UriInputField", ExtConfig.BUCKETROOTURL + "book/book1/newest");
		Player.Type("CustomSubAppPanel/list/SubAppidInputField", "book1");
		Player.Click("CustomSubAppPanel/SubmitButton");
		var list = GameObject.Find("Canvas/BrowserMainPanel/Scroll View/Viewport/content");
		Assert.True(Net.Until(() => list.GetComponentsInChildren<SubAppMsgUI>().Any(i => i.nametext.text == "Book One")));
		// The submitted app id is kept in PlayerPrefs.
		Assert.Equal("book1", PlayerPrefs.GetString("CustomSubAppInfoAppid"));
	}

	[Fact]
	public void TheUiTellsSameNamedItemsApartAndAClickReachesTheSecond()
	{
		LogIn(() => ExtConfig.ISTEST = 1);
		Player.Type("CustomSubAppPanel/list/UriInputField", ExtConfig.BUCKETROOTURL + "book/book1/newest");
		Player.Type("CustomSubAppPanel/list/SubAppidInputField", "book1");
		Player.Click("CustomSubAppPanel/SubmitButton");
		// Describe tells same-named objects apart with an index, so the second list item appears
		// as "subappui(Clone)[2]" once the custom entry has been added.
		Assert.True(Net.Until(() => Player.Describe().Contains(Item + "[2]/name  [Text \"Book One\"]")));

		// The indexed path in the click command reaches the second item; GameObject.Find with the
		// plain path would return the first.
		Player.Execute("click " + Item + "[2]/icon");
		Player.Settle();
		Assert.Equal("Book One", Text(Info + "SubApptitle"));
	}
}
