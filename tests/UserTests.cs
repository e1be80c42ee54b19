// The local config and database at boot, the user types of each channel, the login
// buttons, guest, admin and WeChat logins, the last user's return and the WeChat token's
// expiry, logging out, the only-Wi-Fi switch and the menu's user, through the
// host's scenes and clicks, with the server stand-in answering WeChat.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using ObdaZa;
using SimpleSQL;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UserTests : IDisposable
{
	const string Guest = "MainLayer/Panel/GuestLoginButton", WX = "MainLayer/Panel/WXLoginButton", Admin = "MainLayer/Panel/AdminLoginButton";
	const string UserName = "Menu/title/username", Switch = "Menu/content/userdomain/OnlyWiFiSwitch";

	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards, so this puts the static
	/// WeChat fakes back to "installed, no refusal" and a test that changes them cannot leak into
	/// the next one.
	/// </summary>
	public void Dispose()
	{
		WeChatApp.Installed = true;
		WeChatApp.Refusal = null;
	}

	/// <summary>
	/// The server is made sure of before the app starts. Folder and assets go to TestApp.Start
	/// unchanged. Tests that pass the same folder to several Boot calls use it to keep the app's
	/// data from one start to the next.
	/// </summary>
	static void Boot(string folder = null, string assets = null)
	{
		Net.EnsureServer();
		TestApp.Start(folder, assets);
	}

	/// <summary>
	/// Every click is followed by Player.Settle, before the caller's assertions run.
	/// </summary>
	static void Click(string path)
	{
		Player.Click(path);
		Player.Settle();
	}

	/// <summary>
	/// A missing object counts as hidden, and so does one whose CanvasGroup alpha is anything but
	/// exactly 1, for example 0.5 partway through a fade.
	/// </summary>
	static bool Shown(string path)
	{
		var go = GameObject.Find(path);
		return go != null && go.GetComponent<CanvasGroup>().alpha == 1;
	}

	/// <summary>
	/// This reads the "userbean" entry again on each access. The as-cast gives null whenever no
	/// UserInfoBean is stored, and the tests rely on that to check that nobody is logged in.
	/// </summary>
	static UserInfoBean User
	{
		get { return new DataBase("userbean").Value as UserInfoBean; }
	}

	/// <summary>
	/// GetSceneByName returns an invalid scene when no loaded scene has that name, so this only
	/// checks whether the scene is loaded.
	/// </summary>
	static bool InScene(string name)
	{
		return SceneManager.GetSceneByName(name).IsValid();
	}

	// A database file of the data folder, opened outside the app.
	static SimpleSQLManager Database(string folder, string name)
	{
		// Both assignments are global. Later DBHelper calls in the test go to this manager until a
		// Boot sets another one.
		Application.DataFolder = folder;
		var db = new GameObject(name).AddComponent<SimpleSQLManager>();
		db.workingName = name;
		DBHelper.dbManager = db;
		return db;
	}

	[Fact]
	public void BootLoadsTheConfigAndMakesTheDatabaseMergingThePreviousVersionsOne()
	{
		string folder = TestApp.NewFolder();
		// A previous-version database is seeded with a guest who is marked as the last user,
		// before the app ever runs.
		var old = Database(folder, "browser_v1.db");
		DBHelper.CreateUserinfo(new UserInfoBean { unionid = "guest", type = 1, lastuser = 1 });
		old.Close();
		// APPNAME is cleared so that the check after Boot proves this boot loaded the config and
		// did not keep a value left by an earlier test.
		ExtConfig.APPNAME = null;

		Boot(folder);
		Assert.Equal("ARBrowser", ExtConfig.APPNAME);
		Assert.Equal("http://127.0.0.1:18080/sns/userinfo", WebConfig.WX_USERINFO_URL);
		Assert.Equal("网络错误，请稍后重试", TipString.errors.HTTP_ERROR);
		Assert.Equal("1.0.0", PlayerPrefs.GetString("version"));
		Assert.Equal(3600f, PlayerPrefs.GetFloat("SUBAPP_CHECK_UPDATE_SPAN"));
		Assert.Equal("browser", ((AppDataBean)new DataBase("appdata").Value).Packetid);
		Assert.Equal("browser_v2.db", DBHelper.dbManager.workingName);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "browser_v2.db")));
		// The previous version's guest was moved into this version's database, and came back.
		Assert.Equal("guest", DBHelper.GetLastUser(1).unionid);
		Assert.Empty(DBHelper.olddbManager.Query<UserInfoBean>("SELECT * FROM userinfo"));
		Assert.True(InScene("BrowserSceneugui"));
	}

	[Fact]
	public void TheInstalledPacketsConfigsLoadFromTheDatabase()
	{
		string folder = TestApp.NewFolder();
		var db = Database(folder, "browser_v2.db");
		var config = new PacketResConfig { packetid = "book1", url = "http://127.0.0.1:18080/book/book1/newest" };
		// Type 303 is added so that the assertion below shows the tags survive the trip through
		// the database, not just the url.
		config.Tags.AddType(new TypeBase(303));
		DBHelper.InsertOrReplacePacketConfigInfo(config);
		db.Close();

		Boot(folder);
		PacketResConfig found = null;
		// found is set only inside the callback. If the callback never runs, found stays null and
		// the next line throws.
		Net.Send(new EventMessage(ToolMessageHelper.GET_CONTENT_BY_CONFIG, datas => found = datas[0] as PacketResConfig, "book1"));
		Assert.Equal(config.url, found.url);
		Assert.True(found.Tags.hasType(303));
	}

	// extconfig.json with another channel.
	static string Channel(int channel)
	{
		// Every shipped StreamingAssets file is copied into a fresh folder and only channelid in
		// extconfig.json is rewritten. The folder is returned for use as Boot's assets.
		string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets");
		string dir = TestApp.NewFolder();
		foreach (string file in Directory.GetFiles(shipped)) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
		var ext = JObject.Parse(File.ReadAllText(Path.Combine(dir, "extconfig.json")));
		ext["channelid"] = channel;
		File.WriteAllText(Path.Combine(dir, "extconfig.json"), ext.ToString());
		return dir;
	}

	/// <summary>
	/// Rows are channel, expected user types, guest button shown, WeChat button shown. Whole arrays
	/// are compared, so order and repeats count: channel 3 expects ThirdPartyUser twice.
	/// </summary>
	[Theory]
	[InlineData(-1, new[] { UserType.AdminUser }, false, false)]
	[InlineData(0, new[] { UserType.AdminUser, UserType.GuestUser, UserType.ThirdPartyUser }, true, true)]
	[InlineData(1, new[] { UserType.GuestUser, UserType.ThirdPartyUser }, true, true)]
	[InlineData(2, new[] { UserType.GuestUser }, true, false)]
	[InlineData(3, new[] { UserType.ThirdPartyUser, UserType.ThirdPartyUser }, false, true)]
	public void EachChannelHasItsUserTypesAndLoginButtons(int channel, UserType[] types, bool guest, bool wechat)
	{
		Boot(null, Channel(channel));
		Assert.Equal(types, new DataBase("usertypelist").Value as UserType[]);
		Assert.Equal(guest, Shown(Guest));
		Assert.Equal(wechat, Shown(WX));
		// The admin channel logs the admin in at once.
		Assert.Equal(channel == -1, InScene("BrowserSceneugui"));
		// The admin's user type is 0.
		if (channel == -1) Assert.Equal(0, User.type);
	}

	[Fact]
	public void TheWeChatButtonNeedsWeChatAndTheButtonsComeBackWhenASignInIsRefused()
	{
		// First case: without WeChat the WeChat button stays hidden while the guest button shows.
		WeChatApp.Installed = false;
		Boot();
		Assert.True(Shown(Guest));
		Assert.False(Shown(WX));

		WeChatApp.Installed = true;
		// Second case: the sign-in is refused with a user cancel, and the app must stay on the
		// login scene with no user stored.
		WeChatApp.Refusal = WXStateCode.ERR_USER_CANCEL;
		Boot();
		Click(WX);
		Assert.True(Shown(Guest));
		Assert.True(Shown(WX));
		Assert.True(InScene("mainSceneugui"));
		Assert.Null(User);
	}

	[Fact]
	public void TheGuestButtonLogsInAsGuest()
	{
		Boot();
		Click(Guest);
		Assert.True(InScene("BrowserSceneugui"));
		Assert.False(InScene("mainSceneugui"));
		Assert.Equal("guest", User.unionid);
		Assert.Equal(1, User.type);
		Assert.Equal("guest", DBHelper.GetLastUser(1).unionid);
		// The web view address is built from the bucket root.
		Assert.Equal(ExtConfig.BUCKETROOTURL + "free/shop/index.html", ExtConfig.WEBVIEWURL);
	}

	[Fact]
	public void TheAdminButtonLogsInAsAdmin()
	{
		Boot();
		Click(Admin);
		Assert.True(InScene("BrowserSceneugui"));
		Assert.Equal("admin", User.unionid);
		Assert.Equal(0, User.type);
		// Here GetLastUser is called with no type, unlike the typed calls used for guest (1) and
		// WeChat (2).
		Assert.Equal("admin", DBHelper.GetLastUser().unionid);
	}

	[Fact]
	public void TheWeChatButtonSignsInThroughTheDeviceAndTheServer()
	{
		Boot();
		Click(WX);
		Assert.True(InScene("BrowserSceneugui"));
		Assert.Equal("wxuser", User.unionid);
		Assert.Equal(2, User.type);
		Assert.Equal("Reader", User.username);
		Assert.NotEmpty(User.refreshtoken);
		Assert.Equal(User.refreshtoken, DBHelper.GetLastUser(2).refreshtoken);
		Assert.Equal("Reader", GameObject.Find(UserName).GetComponent<Text>().text);
	}

	[Fact]
	public void TheLastUserComesBackOnTheNextStart()
	{
		string folder = TestApp.NewFolder();
		Boot(folder);
		Click(Admin);
		// The second start uses the same folder and has no click, so only the stored last user can
		// lead to the browser scene.
		Boot(folder);
		Assert.True(InScene("BrowserSceneugui"));
		Assert.Equal("admin", User.unionid);
	}

	[Fact]
	public void AWeChatUserComesBackUntilItsTokenExpires()
	{
		string folder = TestApp.NewFolder();
		Boot(folder);
		Click(WX);

		Boot(folder);
		Assert.True(InScene("BrowserSceneugui"));
		Assert.Equal(0, User.tokenexpired);
		Assert.Equal("Reader", GameObject.Find(UserName).GetComponent<Text>().text);

		// Last signed in longer ago than the token lasts, and the server refuses its refresh token.
		var user = DBHelper.GetLastUser(2);
		// lasttime is stored as a string of Unix seconds, set 60 seconds past the token's
		// lifetime. With TOKEN_EXPIRED_TIME 7200 and now 1000000, it becomes 992740.
		user.lasttime = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds - ExtConfig.TOKEN_EXPIRED_TIME - 60 + "";
		user.refreshtoken = "refresh.expired";
		// The altered row is written back so the next Boot reads the old time and the refused
		// token.
		DBHelper.CreateUserinfo(user);
		Boot(folder);
		Assert.True(InScene("BrowserSceneugui"));
		Assert.Equal(1, User.tokenexpired);
		Assert.Equal("点击登录", GameObject.Find(UserName).GetComponent<Text>().text);
		// With the token expired, a click on the name label goes back to the login scene.
		Click(UserName);
		Assert.True(InScene("mainSceneugui"));
		Assert.True(Shown(WX));
	}

	[Fact]
	public void LoggingOutAsksFirstThenReturnsToTheLoginScreen()
	{
		Boot();
		Click(Guest);
		Click("Menu/content/userdomain/LogoutButton");
		// Half a second is run before the dialog is checked.
		Player.Run(0.5);
		Assert.True(Shown("DialogTip"));
		Assert.Equal("确认切换？", GameObject.Find("DialogTip/div/errortitle").GetComponent<Text>().text);
		Click("DialogTip/div/YesButton");
		Assert.True(InScene("mainSceneugui"));
		Assert.False(InScene("BrowserSceneugui"));
		Assert.Null(User);
		Assert.True(Shown(Guest));
	}

	/// <summary>
	/// These are the same logout steps as the test above: press logout, wait, confirm.
	/// </summary>
	static void Logout()
	{
		Click("Menu/content/userdomain/LogoutButton");
		Player.Run(0.5);
		Click("DialogTip/div/YesButton");
	}

	[Fact]
	public void TheOnlyWiFiSwitchIsKeptPerUser()
	{
		Boot();
		Click(Guest);
		// One click turns the guest's switch to 0. The value is kept both on the user and under a
		// PlayerPrefs key made of the unionid and "ONLYWIFI".
		Click(Switch);
		Player.Run(0.5);
		Assert.Equal(0, User.isonlywifi);
		Assert.Equal(0, PlayerPrefs.GetInt("guestONLYWIFI"));

		Logout();
		Click(Admin);
		Player.Run(0.5);
		// The admin keeps 1, so the guest's change did not carry over to another user.
		Assert.Equal(1, User.isonlywifi);

		Logout();
		Click(Guest);
		Player.Run(0.5);
		Assert.Equal(0, User.isonlywifi);
		Assert.Equal(0, PlayerPrefs.GetInt("guestONLYWIFI"));
		Assert.Equal(1, PlayerPrefs.GetInt("adminONLYWIFI"));
	}

	[Fact]
	public void TheMenuShowsTheUsersNameHeadImageAndTheVersion()
	{
		Boot();
		Click(Guest);
		Assert.Equal("ARBrowser", GameObject.Find(UserName).GetComponent<Text>().text);
		var head = (Texture2D)GameObject.Find("Menu/title/userimg/img").GetComponent<RawImage>().texture;
		var icon = new Texture2D(2, 2);
		// LoadImage resizes the 2x2 texture to the PNG's size. The head image is compared with the
		// app icon by width only.
		icon.LoadImage(File.ReadAllBytes(Path.Combine(Net.Bucket, "config/appicon.png")));
		Assert.Equal(icon.width, head.width);
		Assert.Equal("版本号:1.0.0", GameObject.Find("Menu/buttom/versionButton/Text").GetComponent<Text>().text);
	}
}
