// The sub-app list from the server after a login, a package's download with resume across
// a restart, pause, resume, stop and restart, the host app's update check, against
// the server stand-in; then the rules they rest on: the saved version list and local load orders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObdaZa;
using UnityEngine;
using Xunit;

public class DownloadTests : IDisposable
{
	/// <summary>
	/// Log lines collected during the test; the sink locks the list so writes from more than one
	/// thread cannot overlap.
	/// </summary>
	readonly List<string> logs = new List<string>();
	/// <summary>
	/// The sink that was in place before the test, put back in Dispose.
	/// </summary>
	readonly Action<LogType, string> sink = Debug.Sink;

	public DownloadTests()
	{
		Debug.Sink = (type, text) => { lock (logs) logs.Add(text); };
	}

	/// <summary>
	/// Restores the log sink and the account that Shelf may have changed, before the next test
	/// runs.
	/// </summary>
	public void Dispose()
	{
		Debug.Sink = sink;
		WeChatApp.Account = "wxuser";
	}

	// The sub-apps the app lists for the user that the login button (and the device's WeChat account)
	// logs in, with what the app sent about them (ui), once their info has come: the info orders are
	// done before a download starts, as when a user opens a sub-app's panel and downloads it.
	static List<SubAppBean> Shelf(out Heard ui, string login = "GuestLoginButton", string account = "wxuser", string data = null)
	{
		Heard heard = null;
		WeChatApp.Account = account;
		Net.StartApp(login, data, () => heard = Net.Listen<UIManager>((ushort)MessageTypeID.ADDSUBAPP, (ushort)MessageTypeID.NETWORKERROR,
			(ushort)MessageTypeID.REFRESHSUBAPP, (ushort)MessageTypeID.ICONSUBITEM));
		// Stops on a network error, or once sub-apps have been added and four refreshes have
		// arrived.
		Net.Until(() => heard.Count((ushort)MessageTypeID.NETWORKERROR) > 0
			|| heard.Count((ushort)MessageTypeID.ADDSUBAPP) > 0 && heard.Count((ushort)MessageTypeID.REFRESHSUBAPP) == 4);
		ui = heard;
		// Distinct drops any bean that was added more than once.
		return ui.Values<SubAppBean>((ushort)MessageTypeID.ADDSUBAPP).Distinct().ToList();
	}

	/// <summary>
	/// Shortcut that uses the default WeChat account.
	/// </summary>
	static List<SubAppBean> Shelf(string login = "GuestLoginButton", string data = null)
	{
		Heard ui;
		return Shelf(out ui, login, "wxuser", data);
	}

	static byte[] Served(string path)
	{
		return File.ReadAllBytes(Path.Combine(Net.Bucket, path));
	}

	/// <summary>
	/// Where a package's downloaded archive lands, under the packet's temp folder.
	/// </summary>
	static string Archive(string appid)
	{
		return Config.packetidToTempPath(appid) + appid + "_android.7z";
	}

	[Fact]
	public void TheSubAppListComesFromTheServerForAGuestAndForAWeChatUser()
	{
		// A guest sees only the free demo, not bought, with its download URL under the bucket's
		// free folder.
		var free = Assert.Single(Shelf());
		Assert.Equal("demo_free", free.appid);
		Assert.Equal("Demo (free)", free.name);
		Assert.Equal(ExtConfig.BUCKETROOTURL + "free/demo_free/newest", free.dlurl);
		Assert.Equal(0, free.isBuy);

		// A WeChat login sees its bought book instead.
		var book = Assert.Single(Shelf("WXLoginButton"));
		Assert.Equal("book1", book.appid);
		Assert.Equal(1, book.isBuy);
	}

	[Fact]
	public void AWeChatUserWithoutSubAppsGetsTheEmptyListMessage()
	{
		Heard ui;
		// An account with no sub-apps gets an empty list and exactly one network-error message.
		Assert.Empty(Shelf(out ui, "WXLoginButton", "wxnew"));
		Assert.Equal(1, ui.Count((ushort)MessageTypeID.NETWORKERROR));
	}

	[Fact]
	public void OfflineTheCachedInfoStandsInForTheServers()
	{
		// First an online fetch, then a readme written into the cache as if kept from an earlier
		// run.
		Shelf();
		string cached = Config.RESCACHE_PATH + "streamdata/demo_free/readme.txt";
		File.WriteAllText(cached, "kept from last time");

		// The list fetched again (as the bookshelf's refresh does) with the device offline.
		var ui = Net.Listen<UIManager>((ushort)MessageTypeID.ADDSUBAPP, (ushort)MessageTypeID.REFRESHSUBAPP);
		Player.Execute("net 0");
		// The refreshed introduction must come from the cache, since the server cannot be reached.
		Net.Send(new MessageBase((ushort)MessageTypeID.REQUESTSUBAPPS));
		Net.Until(() => ui.Count((ushort)MessageTypeID.REFRESHSUBAPP) == 4);
		Assert.Equal("kept from last time", ui.Values<SubAppBean>((ushort)MessageTypeID.ADDSUBAPP)[0].intruduction);
	}

	[Fact]
	public void ADownloadCutOffMidwayResumesFromItsPartialFile()
	{
		// A fresh data folder, so no earlier user or download state exists.
		string dataFolder = TestApp.NewFolder();
		var book = Shelf("WXLoginButton", dataFolder)[0];
		Net.Send(new ObjectMessage((ushort)MessageTypeID.ADDDOWNTHEQUEUE, book));
		long total = Served("book/book1/newest/book1_android/book1_android.7z").Length;
		// Waits until the archive has some bytes, then takes its length while it is still short of
		// the full size.
		Assert.True(Net.Until(() => Net.Length(Archive("book1")) > 0));
		long partial = Net.Length(Archive("book1"));
		// Strictly between 1 and total − 1, so the download really was cut off midway.
		Assert.InRange(partial, 1, total - 1);

		// The next start restores the user; the download is resumed.
		Net.StartApp("WXLoginButton", dataFolder);
		// The listener is set up after the restart and before the resume request is sent.
		var data = Net.Listen<DataManager>(ToolMessageHelper.PKG_INSTALL_SUCCESS);
		Net.Send(new StringMessage((ushort)MessageTypeID.ADDSUBAPPRESUME, "book1"));
		Assert.True(Net.Until(() => data.Count(ToolMessageHelper.PKG_INSTALL_SUCCESS) == 1));

		// A logged range start equal to the partial length shows that the download carried on from
		// the bytes already on disk.
		Assert.Contains("rangeStartindex" + partial, logs);
		Assert.Equal(Served("book/book1/newest/book1_android/book1_android.7z"), File.ReadAllBytes(Archive("book1")));
	}

	[Fact]
	public void PauseHoldsARunningDownloadAndResumeFinishesIt()
	{
		var free = Shelf()[0];
		var data = Net.Listen<DataManager>(ToolMessageHelper.PKG_INSTALL_SUCCESS);
		Net.Send(new ObjectMessage((ushort)MessageTypeID.ADDDOWNTHEQUEUE, free));
		Assert.True(Net.Until(() => Net.Length(Archive("demo_free")) > 0));

		// While paused, the archive must not grow during a full one-unit wait (a predicate that
		// never holds makes Until run to its limit), and no install success may arrive.
		Net.Send(new StringMessage((ushort)MessageTypeID.PAUSEDOWN, "demo_free"));
		long paused = Net.Length(Archive("demo_free"));
		Net.Until(() => false, 1);
		Assert.Equal(paused, Net.Length(Archive("demo_free")));
		Assert.Equal(0, data.Count(ToolMessageHelper.PKG_INSTALL_SUCCESS));

		// Resume finishes the same download, and the file matches the server's byte for byte.
		Net.Send(new StringMessage((ushort)MessageTypeID.ADDSUBAPPRESUME, "demo_free"));
		Assert.True(Net.Until(() => data.Count(ToolMessageHelper.PKG_INSTALL_SUCCESS) == 1));
		Assert.Equal(Served("free/demo_free/newest/demo_free_android/demo_free_android.7z"), File.ReadAllBytes(Archive("demo_free")));
	}

	[Fact]
	public void StopEndsARunningDownloadAndARestartDownloadsItAfresh()
	{
		var free = Shelf()[0];
		var data = Net.Listen<DataManager>(ToolMessageHelper.PKG_INSTALL_SUCCESS, MessageDef.RESMODIFY_ORDER_FINISH);
		Net.Send(new ObjectMessage((ushort)MessageTypeID.ADDDOWNTHEQUEUE, free));
		Assert.True(Net.Until(() => Net.Length(Archive("demo_free")) > 0));

		// Stop ends the order, which shows as its finish message; after that the file keeps the
		// same size.
		Net.Send(new StringMessage((ushort)MessageTypeID.STOPDOWN, "demo_free"));
		Assert.True(Net.Until(() => data.Count(MessageDef.RESMODIFY_ORDER_FINISH) == 1));
		long stopped = Net.Length(Archive("demo_free"));
		Net.Until(() => false, 1);
		Assert.Equal(stopped, Net.Length(Archive("demo_free")));

		// A second stop on the already stopped download, then a fresh queue entry.
		Net.Send(new StringMessage((ushort)MessageTypeID.STOPDOWN, "demo_free"));
		Net.Send(new ObjectMessage((ushort)MessageTypeID.ADDDOWNTHEQUEUE, free));
		Assert.True(Net.Until(() => data.Count(ToolMessageHelper.PKG_INSTALL_SUCCESS) == 1));
		// With no range-start line logged, the restart downloaded from the beginning and not from
		// the stopped file.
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

		// With buildVersionCode 2 saved and the app started again, the local build matches the
		// server's.
		string data = TestApp.NewFolder();
		Net.StartApp("GuestLoginButton", data);
		PlayerPrefs.SetInt("buildVersionCode", 2);
		Net.StartApp("GuestLoginButton", data);
		ui = Net.Listen<UIManager>((ushort)UIMsgID.Check_isNewVersion, (ushort)MessageTypeID.SHOWDIALOG);
		var loads = Net.Listen<DownloadManager>(3008);
		Net.Send(new MessageBase(30020));
		// The check still runs, since the download manager's message arrives, but after a further
		// 0.2 s wait the UI has heard nothing.
		Assert.True(Net.Until(() => loads.Count(3008) == 1));
		Net.Until(() => false, 0.2);
		Assert.Empty(ui.got);
	}

	[Fact]
	public void TheSavedVersionListResumesPartialFilesAndSkipsPathsOutsideThePacket()
	{
		Net.StartApp();
		string url = ExtConfig.BUCKETROOTURL + "free/demo_free/newest";
		Directory.CreateDirectory(Path.GetDirectoryName(Config.packetidToVerInfoPath("demo_free")));
		// The header gives version 3 and a file count; each line is name|size with an optional
		// third field, and ../out.txt points outside the packet.
		File.WriteAllText(Config.packetidToVerInfoPath("demo_free"),
			"Ver:3|FileCount:5\npart.7z|100|11\nnew.txt|5\ndone.txt|5|14\nold.txt|5|21\n../out.txt|5\n");
		Directory.CreateDirectory(Config.packetidToTempPath("demo_free"));
		// A 40-byte partial of part.7z's 100 bytes sits in the temp folder.
		File.WriteAllBytes(Config.packetidToTempPath("demo_free") + "part.7z", new byte[40]);
		PacketVerInfo got = null;

		new LocalVersion().BeginInitVerCache(info => got = info, "demo_free", url);

		Assert.Equal(3, got.listverid);
		// Four entries: the path outside the packet is dropped, although the header counts five.
		Assert.Equal(new[] { "part.7z", "new.txt", "done.txt", "old.txt" }, got.listfiles.Keys);
		// part.7z has a partial file, so it is in download; new.txt has no third field and comes
		// from the server; done.txt and old.txt differ only in their third field, so one is kept
		// and the other needs an update.
		Assert.Equal(ResState.ResState_InDown, got.listfiles["part.7z"].state);
		Assert.Equal(ResState.ResState_UseRemote, got.listfiles["new.txt"].state);
		Assert.Equal(ResState.ResState_UseDownloaded, got.listfiles["done.txt"].state);
		Assert.Equal(ResState.ResState_NeedUpdate, got.listfiles["old.txt"].state);
		// The URL joins the base URL, the packet's android folder and the file name; the task
		// resumes at the 40 bytes already on disk.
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
		// Each loaded file is reported on loaded, and the finished order on finished.
		order.updateOrderTargetMsgID.Add(loaded);
		order.OrderFinishTargetMsgID.Add(finished);

		Net.Send(new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, order));
		Assert.True(Net.Until(() => data.Count(finished) == 1));

		// Files are reported in order, and the missing one gives an empty string instead of
		// failing the order; the finish message carries the same order object.
		Assert.Equal(new object[] { "{\"a\":1}", "{\"b\":2}", "" },
			data.Values<ResloadInfo>(loaded).Select(i => i.data).ToArray());
		Assert.Same(order, data.Values<ResLoadOrder>(finished).Single());
	}

}
