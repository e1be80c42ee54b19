// The sub-app list from the server (J12), a sub-app's info (J14), a package's download with resume
// (J16), pause, resume, stop and restart (J17), the host app's update check (J23), against the
// server stand-in; then the rules they rest on: ranges, the automatic retry, the saved version list
// and the WeChat calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObdaZa;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class DownloadTests : IDisposable
{
	readonly List<string> logs = new List<string>();
	readonly Action<LogType, string> sink = Debug.Sink;

	public DownloadTests()
	{
		Debug.Sink = (type, text) => { lock (logs) logs.Add(text); };
	}

	public void Dispose()
	{
		Debug.Sink = sink;
		Application.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	// The sub-apps the app lists for the user (18085), with what the app sent about them (ui), once
	// their info has come: the info orders are done before a download starts, as when a user opens
	// a sub-app's panel and downloads it (J12, J14).
	static List<SubAppBean> Shelf(out Heard ui)
	{
		ui = Net.Listen<UIManager>((ushort)MessageTypeID.ADDSUBAPP, (ushort)MessageTypeID.NETWORKERROR,
			(ushort)MessageTypeID.REFRESHSUBAPP, (ushort)MessageTypeID.ICONSUBITEM);
		var heard = ui;
		Net.Send(new MessageBase((ushort)MessageTypeID.REQUESTSUBAPPS));
		Net.Until(() => heard.Count((ushort)MessageTypeID.NETWORKERROR) > 0
			|| heard.Count((ushort)MessageTypeID.ADDSUBAPP) > 0 && heard.Count((ushort)MessageTypeID.REFRESHSUBAPP) == 4);
		return ui.Values<SubAppBean>((ushort)MessageTypeID.ADDSUBAPP).Distinct().ToList();
	}

	static List<SubAppBean> Shelf()
	{
		Heard ui;
		return Shelf(out ui);
	}

	static byte[] Served(string path)
	{
		return File.ReadAllBytes(Path.Combine(Net.Bucket, path));
	}

	static string Archive(string appid)
	{
		return Config.packetidToTempPath(appid) + appid + "_android.7z";
	}

	[Fact]
	public void TheSubAppListComesFromTheServerForAGuestAndForAWeChatUser()
	{
		Net.StartApp(null, Net.User(1, "guest"));
		var free = Assert.Single(Shelf());
		Assert.Equal("demo_free", free.appid);
		Assert.Equal("Demo (free)", free.name);
		Assert.Equal(ExtConfig.BUCKETROOTURL + "free/demo_free/newest", free.dlurl);
		Assert.Equal(0, free.isBuy);

		Net.StartApp(null, Net.User(2, "wxuser"));
		var book = Assert.Single(Shelf());
		Assert.Equal("book1", book.appid);
		Assert.Equal(1, book.isBuy);
	}

	[Fact]
	public void AWeChatUserWithoutSubAppsGetsTheEmptyListMessage()
	{
		Net.StartApp(null, Net.User(2, "wxnew"));
		Heard ui;
		Assert.Empty(Shelf(out ui));
		Assert.Equal(1, ui.Count((ushort)MessageTypeID.NETWORKERROR));
	}

	[Fact]
	public void ASubAppsInfoIconReleaseAndReadmeFillItsBean()
	{
		Net.StartApp(null, Net.User(1, "guest"));
		Heard ui;
		var bean = Shelf(out ui)[0];
		Assert.Equal(4, ui.Count((ushort)MessageTypeID.REFRESHSUBAPP));

		Assert.Equal("1.0", bean.version);
		Assert.Equal("40KB", bean.sizeinfo);
		Assert.Equal("Demo Press", bean.authorname);
		Assert.Equal("2019-05-01", bean.releasedate);
		Assert.Equal("ISBN 978-0-00-000001-1", bean.releaseid);
		Assert.StartsWith("A free demo book", bean.intruduction);
		Assert.Equal(48, bean.iconTexture.width);
		Assert.Same(bean, ui.Values<SubAppBean>((ushort)MessageTypeID.ICONSUBITEM).Single());
	}

	[Fact]
	public void OfflineTheCachedInfoStandsInForTheServers()
	{
		string data = TestApp.NewFolder();
		Net.StartApp(data, Net.User(1, "guest"));
		Shelf();
		string cached = Config.RESCACHE_PATH + "streamdata/demo_free/readme.txt";
		File.WriteAllText(cached, "kept from last time");

		Net.StartApp(data, Net.User(1, "guest"));
		Application.Reachability = NetworkReachability.NotReachable;
		var bean = Shelf()[0];
		Assert.Equal("kept from last time", bean.intruduction);
	}

	[Fact]
	public void APackageDownloadsUnpacksIntoTheCacheAndIsInstalled()
	{
		Net.StartApp(null, Net.User(2, "wxuser"));
		var data = Net.Listen<DataManager>(ToolMessageHelper.PKG_INSTALL_SUCCESS, ToolMessageHelper.PKG_UPDATE_SUCCESS);
		var book = Shelf()[0];

		Net.Send(new ObjectMessage((ushort)MessageTypeID.ADDDOWNTHEQUEUE, book));
		Assert.True(Net.Until(() => data.Count(ToolMessageHelper.PKG_UPDATE_SUCCESS) == 1 && !File.Exists(Archive("book1"))));

		string cache = Config.packetidToCachePath("book1");
		Assert.Equal(Served("book/book1/newest/book1_android/manual.txt"), File.ReadAllBytes(cache + "manual.txt"));
		Assert.Contains("\"packetid\": \"book1\"", File.ReadAllText(cache + "config.json"));
		Assert.True(File.Exists(cache + "cover.png"));
		Assert.Equal(new[] { "Ver:1|FileCount:2", "book1_android.7z|62602|14", "manual.txt|90|14" },
			File.ReadAllLines(Config.packetidToVerInfoPath("book1")));
		Assert.Equal(2, DBHelper.GetSingleAppByAppID("book1").type);
	}

	[Fact]
	public void ADownloadCutOffMidwayResumesFromItsPartialFile()
	{
		string dataFolder = TestApp.NewFolder();
		Net.StartApp(dataFolder, Net.User(2, "wxuser"));
		var book = Shelf()[0];
		Net.Send(new ObjectMessage((ushort)MessageTypeID.ADDDOWNTHEQUEUE, book));
		long total = Served("book/book1/newest/book1_android/book1_android.7z").Length;
		Assert.True(Net.Until(() => Net.Length(Archive("book1")) > 0));
		long partial = Net.Length(Archive("book1"));
		Assert.InRange(partial, 1, total - 1);

		Net.StartApp(dataFolder, Net.User(2, "wxuser"));
		var data = Net.Listen<DataManager>(ToolMessageHelper.PKG_INSTALL_SUCCESS);
		var config = new PacketResConfig { packetid = "book1", url = book.dlurl };
		Net.Send(new ObjectMessage(ToolMessageHelper.GET_PACKET_CONTENT_CONFIG, config));
		Net.Send(new StringMessage((ushort)MessageTypeID.ADDSUBAPPRESUME, "book1"));
		Assert.True(Net.Until(() => data.Count(ToolMessageHelper.PKG_INSTALL_SUCCESS) == 1));

		Assert.Contains("rangeStartindex" + partial, logs);
		Assert.Equal(Served("book/book1/newest/book1_android/book1_android.7z"), File.ReadAllBytes(Archive("book1")));
	}

	[Fact]
	public void PauseHoldsARunningDownloadAndResumeFinishesIt()
	{
		Net.StartApp(null, Net.User(1, "guest"));
		var data = Net.Listen<DataManager>(ToolMessageHelper.PKG_INSTALL_SUCCESS);
		var free = Shelf()[0];
		Net.Send(new ObjectMessage((ushort)MessageTypeID.ADDDOWNTHEQUEUE, free));
		Assert.True(Net.Until(() => Net.Length(Archive("demo_free")) > 0));

		Net.Send(new StringMessage((ushort)MessageTypeID.PAUSEDOWN, "demo_free"));
		long paused = Net.Length(Archive("demo_free"));
		Net.Until(() => false, 1);
		Assert.Equal(paused, Net.Length(Archive("demo_free")));
		Assert.Equal(0, data.Count(ToolMessageHelper.PKG_INSTALL_SUCCESS));

		Net.Send(new StringMessage((ushort)MessageTypeID.ADDSUBAPPRESUME, "demo_free"));
		Assert.True(Net.Until(() => data.Count(ToolMessageHelper.PKG_INSTALL_SUCCESS) == 1));
		Assert.Equal(Served("free/demo_free/newest/demo_free_android/demo_free_android.7z"), File.ReadAllBytes(Archive("demo_free")));
	}

	[Fact]
	public void StopEndsARunningDownloadAndARestartDownloadsItAfresh()
	{
		Net.StartApp(null, Net.User(1, "guest"));
		var data = Net.Listen<DataManager>(ToolMessageHelper.PKG_INSTALL_SUCCESS, MessageDef.RESMODIFY_ORDER_FINISH);
		var free = Shelf()[0];
		Net.Send(new ObjectMessage((ushort)MessageTypeID.ADDDOWNTHEQUEUE, free));
		Assert.True(Net.Until(() => Net.Length(Archive("demo_free")) > 0));

		Net.Send(new StringMessage((ushort)MessageTypeID.STOPDOWN, "demo_free"));
		Assert.True(Net.Until(() => data.Count(MessageDef.RESMODIFY_ORDER_FINISH) == 1));
		long stopped = Net.Length(Archive("demo_free"));
		Net.Until(() => false, 1);
		Assert.Equal(stopped, Net.Length(Archive("demo_free")));

		Net.Send(new StringMessage((ushort)MessageTypeID.STOPDOWN, "demo_free"));
		Net.Send(new ObjectMessage((ushort)MessageTypeID.ADDDOWNTHEQUEUE, free));
		Assert.True(Net.Until(() => data.Count(ToolMessageHelper.PKG_INSTALL_SUCCESS) == 1));
		Assert.DoesNotContain(logs, l => l.StartsWith("rangeStartindex"));
		Assert.Equal(Served("free/demo_free/newest/demo_free_android/demo_free_android.7z"), File.ReadAllBytes(Archive("demo_free")));
	}

	[Fact]
	public void TheUpdateCheckShowsTheDialogOnlyForANewerBuild()
	{
		Net.StartApp();
		var ui = Net.Listen<UIManager>((ushort)UIMsgID.Check_isNewVersion, (ushort)MessageTypeID.SHOWDIALOG);
		Net.Send(new MessageBase(30020));
		Assert.True(Net.Until(() => ui.Count((ushort)MessageTypeID.SHOWDIALOG) == 1));
		Assert.Equal(2, ui.Values<AppConfigInfo>((ushort)UIMsgID.Check_isNewVersion).Single().Build);
		var tip = ui.Values<TipsBean>((ushort)MessageTypeID.SHOWDIALOG).Single();
		Assert.Equal("版本更新", tip.title);
		Assert.StartsWith("A new version", tip.message);
		Assert.Equal((ushort)SystemMsgID.Update_APK, tip.yesmsgs[0].msgID);

		string data = TestApp.NewFolder();
		Net.StartApp(data);
		PlayerPrefs.SetInt("buildVersionCode", 2);
		Net.StartApp(data);
		ui = Net.Listen<UIManager>((ushort)UIMsgID.Check_isNewVersion, (ushort)MessageTypeID.SHOWDIALOG);
		var loads = Net.Listen<DownloadManager>(3008);
		Net.Send(new MessageBase(30020));
		Assert.True(Net.Until(() => loads.Count(3008) == 1));
		Net.Until(() => false, 0.2);
		Assert.Empty(ui.got);
	}

	[Fact]
	public void ARangeAnswerIsReadAndMovedOnAndARangePastTheEndIsNotValid()
	{
		Net.EnsureServer();
		Engine.Reset();
		JsonHelper.loadExtConfigJSON(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets/extconfig.json")));
		string url = ExtConfig.BUCKETROOTURL + "config/updateinfo.txt";
		long length = Served("config/updateinfo.txt").Length;

		var request = new UnityWebRequest(url, "GET") { downloadHandler = new RunnerDownloadHandler() };
		request.SetRangeHeader(0, 9);
		request.SendWebRequest();
		Assert.True(Net.Until(() => request.isDone));
		Assert.Equal(206, request.responseCode);
		Assert.Equal("appname:AR", request.downloadHandler.text);
		var range = request.GetRange();
		Assert.True(range.IsValid);
		Assert.Equal(length, range.ContentLength);
		range.Next();
		Assert.Equal(new[] { 10, 19 }, new[] { range.FirstBytePos, range.LastBytePos });

		request = new UnityWebRequest(url, "GET");
		request.SetRangeHeader((int)length);
		request.SendWebRequest();
		Assert.True(Net.Until(() => request.isDone));
		Assert.Equal(416, request.responseCode);
		Assert.False(request.GetRange().IsValid);
	}

	[Fact]
	public void AFailingDownloadIsRetriedThenReported()
	{
		Net.StartApp();
		var down = Net.Listen<DownloadManager>(3001, (ushort)DownloadMSG.Msg_Down_Single_Error);
		var missing = new SubAppBean { appid = "missing", dlurl = ExtConfig.BUCKETROOTURL + "free/missing/newest" };
		Net.Send(new ObjectMessage((ushort)MessageTypeID.ADDDOWNTHEQUEUE, missing));
		Assert.True(Net.Until(() => down.Count((ushort)DownloadMSG.Msg_Down_Single_Error) == 1));

		var task = down.Values<HttpDownTask>(3001).Single();
		Assert.Same(task, down.Values<HttpDownTask>((ushort)DownloadMSG.Msg_Down_Single_Error).Single());
		Assert.Equal(0, task.autoresettime);
		Assert.Equal(DownloaderErrorID.httperror, task.errorid);
		Assert.False(task.successful);
	}

	[Fact]
	public void TheSavedVersionListResumesPartialFilesAndSkipsPathsOutsideThePacket()
	{
		Net.StartApp();
		string url = ExtConfig.BUCKETROOTURL + "free/demo_free/newest";
		Directory.CreateDirectory(Path.GetDirectoryName(Config.packetidToVerInfoPath("demo_free")));
		File.WriteAllText(Config.packetidToVerInfoPath("demo_free"),
			"Ver:3|FileCount:5\npart.7z|100|11\nnew.txt|5\ndone.txt|5|14\nold.txt|5|21\n../out.txt|5\n");
		Directory.CreateDirectory(Config.packetidToTempPath("demo_free"));
		File.WriteAllBytes(Config.packetidToTempPath("demo_free") + "part.7z", new byte[40]);
		PacketVerInfo got = null;

		new LocalVersion().BeginInitVerCache(info => got = info, "demo_free", url);

		Assert.Equal(3, got.listverid);
		Assert.Equal(new[] { "part.7z", "new.txt", "done.txt", "old.txt" }, got.listfiles.Keys);
		Assert.Equal(ResState.ResState_InDown, got.listfiles["part.7z"].state);
		Assert.Equal(ResState.ResState_UseRemote, got.listfiles["new.txt"].state);
		Assert.Equal(ResState.ResState_UseDownloaded, got.listfiles["done.txt"].state);
		Assert.Equal(ResState.ResState_NeedUpdate, got.listfiles["old.txt"].state);
		Assert.Equal(url + "/demo_free_android/part.7z", got.listfiles["part.7z"].url);
		Assert.Equal(40, new HttpDownTask(got.listfiles["part.7z"]).rangeStartindex);
	}

	[Fact]
	public void ALoadOrderReadsLocalFilesByPathOrFileUrlAndAMissingOneAsEmpty()
	{
		Net.StartApp();
		string dir = TestApp.NewFolder();
		File.WriteAllText(Path.Combine(dir, "a.json"), "{\"a\":1}");
		File.WriteAllText(Path.Combine(dir, "b.json"), "{\"b\":2}");
		// Two data ids that nothing else hears (BrowserDataController takes the config order's own).
		const ushort finished = 18298, loaded = 18299;
		var data = Net.Listen<DataManager>(finished, loaded);
		var order = new ResLoadOrder { CreatorID = "local", autoStartTask = true };
		foreach (string path in new[] { Path.Combine(dir, "a.json"), "file://" + Path.Combine(dir, "b.json"), Path.Combine(dir, "none.json") })
			order.needhandleRes.Add(new ResloadInfo { path = path, type = InfoType.TextInfo });
		order.updateOrderTargetMsgID.Add(loaded);
		order.OrderFinishTargetMsgID.Add(finished);

		Net.Send(new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, order));
		Assert.True(Net.Until(() => data.Count(finished) == 1));

		Assert.Equal(new object[] { "{\"a\":1}", "{\"b\":2}", "" },
			data.Values<ResloadInfo>(loaded).Select(i => i.data).ToArray());
		Assert.Same(order, data.Values<ResLoadOrder>(finished).Single());
	}

	[Fact]
	public void TheWeChatCallsGiveTokensAndUserInfoAndABadCodeAnError()
	{
		Net.StartApp();
		new GameObject("NetWXUserController").AddComponent<NetWXUserController>();
		var errors = Net.Listen<ErrorManager>(12013);
		object answer = null;
		Action<object> keep = a => answer = a;

		Net.Send(new NetMessage(9008, "wxuser-7", keep));
		Assert.True(Net.Until(() => answer != null));
		var token = ((List<ResponseBean.wxAccessTokenBean>)answer)[0];
		Assert.Equal("wxuser", token.unionid);

		answer = null;
		Net.Send(new NetMessage(9010, new RequestBean.wxreqUserInfo { access_token = token.access_token, openid = token.openid }, keep));
		Assert.True(Net.Until(() => answer != null));
		var user = ((List<ResponseBean.wxreqUserInfoBean>)answer)[0];
		Assert.Equal("Reader", user.nickname);
		Assert.Equal(ExtConfig.BUCKETROOTURL + "users/wxuser/head.png", user.headimgurl);

		answer = null;
		Net.Send(new NetMessage(9009, token.refresh_token, keep));
		Assert.True(Net.Until(() => answer != null));
		Assert.Equal(token.openid, ((List<ResponseBean.refreshTokenBean>)answer)[0].openid);

		answer = null;
		Net.Send(new NetMessage(9008, "nobody-1", keep));
		Assert.True(Net.Until(() => errors.Count(12013) == 1));
		Assert.Null(answer);
	}
}
