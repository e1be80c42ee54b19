// Installed sub-apps' update check through the bus, then the rules it and the install rest on:
// the unpack queue (ZIPManager over the lzma stand-in) and RemoteVersion's reading and comparing of
// version lists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObdaZa;
using UnityEngine;
using Xunit;

public class SubAppTests
{
	/// <summary>
	/// Copies every file under Net.Bucket/from into a fresh temporary folder with the same relative
	/// layout, so a test can edit a release without changing the shared bucket.
	/// </summary>
	static string CopyOfRelease(string from)
	{
		string root = TestApp.NewFolder();
		string source = Path.Combine(Net.Bucket, from);
		foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
		{
			// Substring drops the source folder and its separator: with source
			// ".../free/demo_free", the file ".../free/demo_free/newest/a.txt" lands at root +
			// "newest/a.txt".
			string to = Path.Combine(root, file.Substring(source.Length + 1));
			// File.Copy does not create folders, so each file's subfolder is made first.
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to);
		}
		return root;
	}

	// Installs the sub-app from url and waits for its config to load after the unpack.
	static void Install(string appid, string url)
	{
		// The listener is registered before the message is sent, so a quick success cannot be
		// missed.
		var data = Net.Listen<DataManager>(ToolMessageHelper.PKG_UPDATE_SUCCESS);
		Net.Send(new ObjectMessage((ushort)MessageTypeID.ADDDOWNTHEQUEUE, new SubAppBean { appid = appid, dlurl = url }));
		Assert.True(Net.Until(() => data.Count(ToolMessageHelper.PKG_UPDATE_SUCCESS) == 1));
	}

	[Fact]
	public void TheUpdateCheckInstallsANewerReleaseAndMarksATooOldSubApp()
	{
		Net.StartApp();
		string release = Path.Combine(CopyOfRelease("free/demo_free"), "newest");
		string url = "file://" + release;
		Install("demo_free", url);
		// "new" is three bytes, the size that the next line appends to the version list for
		// notes.txt.
		File.WriteAllText(Path.Combine(release, "demo_free_android/notes.txt"), "new");
		File.AppendAllText(Path.Combine(release, "demo_free_android.ver.txt"), "notes.txt|3\n");
		// The header is rewritten by plain text replacement, so the copied list must begin with
		// exactly "Ver:1|FileCount:1"; otherwise nothing changes and no newer version exists for
		// the check to find.
		File.WriteAllText(Path.Combine(release, "demo_free_android.ver.txt"),
			File.ReadAllText(Path.Combine(release, "demo_free_android.ver.txt")).Replace("Ver:1|FileCount:1", "Ver:2|FileCount:2"));

		// This second listener starts after the install, so its count of 1 at the end comes only
		// from the update.
		var data = Net.Listen<DataManager>(ToolMessageHelper.PKG_UPDATE_SUCCESS);
		var old = new PacketResConfig { packetid = "old", url = url, minver = 0, Type = 303 };
		Net.Send(new ObjectMessage(ToolMessageHelper.PACKAGE_LOADED, old));
		GameObject.Find("PacketResHotfixCtrl").SendMessage("CheckUpdate");
		// Asserted right after SendMessage, so this config's tag is set within the CheckUpdate
		// call, while demo_free's tag is polled for below.
		Assert.True(old.Tags.hasType(302));
		// The found update's order waits; its config is marked for the panel's update state.
		Assert.True(Net.Until(() => DBHelper.GetPacketsDic()["demo_free"].Tags.hasType(302)));

		// The update request with the same appid and url brings up UpdatePanel; its button starts
		// the download.
		Net.Send(new ObjectMessage(SSID.REQ_UPDATE_PACKET, new SubAppBean { appid = "demo_free", dlurl = url }));
		Player.Settle();
		Player.Click("UpdatePanel/bottom/UpdateButton");
		Assert.True(Net.Until(() => data.Count(ToolMessageHelper.PKG_UPDATE_SUCCESS) == 1));
		Assert.True(DBHelper.GetPacketsDic()["demo_free"].Tags.hasType(303));
		// notes.txt exists only in the edited release, so its content shows that the newer
		// release's files reached the cache.
		Assert.Equal("new", File.ReadAllText(Config.packetidToCachePath("demo_free") + "notes.txt"));
		Assert.StartsWith("Ver:2|", File.ReadLines(Config.packetidToVerInfoPath("demo_free")).First());
	}

	[Fact]
	public void TheUnpackQueueRunsOneArchiveAtATimeAndKeepsOneThatFails()
	{
		TestApp.Start();
		string dir = TestApp.NewFolder(), outdir = Path.Combine(dir, "out");
		string book = Path.Combine(dir, "book1.7z"), demo = Path.Combine(dir, "demo.7z"), bad = Path.Combine(dir, "bad.7z");
		File.Copy(Path.Combine(Net.Bucket, "book/book1/newest/book1_android/book1_android.7z"), book);
		File.Copy(Path.Combine(Net.Bucket, "free/demo_free/newest/demo_free_android/demo_free_android.7z"), demo);
		File.WriteAllText(bad, "not an archive");
		var codes = new List<string>();
		var zip = ZIPManager.Instance;

		// The three archives are queued in this order; each callback gets a code, 1 on success and
		// -1 on failure, as the list checked below shows.
		zip.Decompress(ZipType.lzma, book, outdir, book, c => codes.Add("book " + c), true, true);
		zip.Decompress(ZipType.lzma, demo, outdir, demo, c => codes.Add("demo " + c), true, true);
		zip.Decompress(ZipType.lzma, bad, outdir, bad, c => codes.Add("bad " + c), true, true);
		Assert.True(zip.isFullCapacity());
		// demo reports as extracting right after it is queued, before its callback has run.
		Assert.True(zip.isExtracting(demo));
		Assert.Equal(9, zip.getTotalFiles(dir));
		// Each poll pumps ThreadsHelper.Update, and the wait ends only when all three codes are in
		// and demo's archive is gone.
		Assert.True(Net.Until(() => { ThreadsHelper.Update(); return codes.Count == 3 && !File.Exists(demo); }));

		// The codes follow queue order, so the archives ran one after another, and the broken one
		// failed last.
		Assert.Equal(new[] { "book 1", "demo 1", "bad -1" }, codes);
		// A successful archive is deleted after unpacking; the failed one is left in place and no
		// longer counts as extracting.
		Assert.False(File.Exists(book));
		Assert.True(File.Exists(bad));
		Assert.False(zip.isExtracting(bad));
		Assert.Contains("\"packetid\": \"demo_free\"", File.ReadAllText(Path.Combine(outdir, "demo_free_android/config.json")));
		Assert.True(File.Exists(Path.Combine(outdir, "book1_android/cover.png")));
	}

	[Fact]
	public void AVersionListSkipsRootedAndParentPathsAndReadsSizesAfterAnAt()
	{
		TestApp.Start();
		var info = new PacketVerInfo("pk") { Rooturl = "http://host/pk/newest" };
		Directory.CreateDirectory(Path.GetDirectoryName(info.savepath));
		// The header claims six entries. Four are dropped: a rooted path, a parent path, one that
		// climbs above the root through "docs/..", and a drive path. "x@7" yields size 7 from the
		// text after the at sign. The header ends in "\r\n", so a trailing CR must not spoil the
		// parse.
		File.WriteAllText(info.savepath, "Ver:3|FileCount:6\r\npk.7z|100\ndocs/a.txt|x@7\n/etc/passwd|1\n../up.txt|1\ndocs/../../b.txt|1\nC:\\win.txt|1\n");
		List<PacketResInfo> got = null;

		new RemoteVersion().InitInstallInfo(info, new LocalVersion(), l => got = l);

		Assert.Equal(new[] { "pk.7z", "docs/a.txt" }, got.Select(r => r.path));
		Assert.Equal(new long[] { 100, 7 }, got.Select(r => r.size));
		// A file's url is Rooturl + "/pk_android/" + its path.
		Assert.Equal("http://host/pk/newest/pk_android/docs/a.txt", got[1].url);
		// The archive pk.7z is saved under the temp path, other files under the cache path.
		Assert.StartsWith(Config.packetidToTempPath("pk"), got[0].savepath);
		Assert.StartsWith(Config.packetidToCachePath("pk"), got[1].savepath);
		// Reading the list leaves the file on disk unchanged.
		Assert.Equal("Ver:3|FileCount:6", File.ReadLines(info.savepath).First());
	}

	[Fact]
	public void AnUpdateCheckTakesOnlyANewerVersionAndMarksEveryFileOfIt()
	{
		TestApp.Start();
		var local = new LocalVersion();
		var mine = new PacketVerInfo("pk") { listverid = 2 };
		mine.listfiles["a.txt"] = new PacketResInfo("pk", "a.txt", 1) { state = ResState.ResState_UseDownloaded };
		local.packetVerInfos["pk"] = mine;
		Directory.CreateDirectory(Path.GetDirectoryName(mine.savepath));
		List<PacketResInfo> got = new List<PacketResInfo>();
		// Builds a remote list from text through handleData, as if it had been downloaded.
		Func<string, PacketVerInfo> remote = text =>
		{
			var r = new PacketVerInfo("pk") { Rooturl = "http://host/pk/newest" };
			r.handleData(System.Text.Encoding.UTF8.GetBytes(text));
			return r;
		};

		// Ver:2 equals the local listverid 2, so the callback passes null, which replaces the
		// empty list.
		new RemoteVersion().BeginCheckUpdate(remote("Ver:2|FileCount:1\na.txt|5\n"), local, l => got = l);
		Assert.Null(got);

		// Ver:3 is newer, so both files come back marked NeedUpdate, a.txt included even though it
		// was UseDownloaded locally. The check also rewrites the local info: a.txt's size becomes
		// 5 and listverid becomes 3.
		new RemoteVersion().BeginCheckUpdate(remote("Ver:3|FileCount:2\na.txt|5\nb.txt|6\n"), local, l => got = l);
		Assert.Equal(new[] { "a.txt", "b.txt" }, got.Select(r => r.path));
		Assert.All(got, r => Assert.Equal(ResState.ResState_NeedUpdate, r.state));
		Assert.Equal(5, mine.listfiles["a.txt"].size);
		Assert.Equal(3, mine.listverid);
	}
}
