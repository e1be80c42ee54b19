// The panels and dialogs of the bookshelf and the system canvas: help, Q&A, permissions, the
// shop page in the web view, the yes/no dialog, the toast, tips, the loading spinner, the prompt to
// turn the device and the canvas's scaling, through the host's scenes, clicks and the bus.
using System;
using System.Collections.Generic;
using ObdaZa;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests : IDisposable
{
	/// <summary>
	/// Path prefixes for the user menu's buttons and for the bottom tab bar.
	/// </summary>
	const string Domain = "Menu/content/userdomain/", Tabs = "Canvas/BrowserMainPanel/bottomPanel/";
	readonly List<string> device = new List<string>();

	public void Dispose()
	{
		// A test may turn the screen or register device handlers, so Dispose sets portrait again
		// and removes the three handlers before the next test runs.
		Screen.orientation = ScreenOrientation.Portrait;
		foreach (var call in new[] { "CopyText", "CallPhone", "OpenAuthSetting" })
			AndroidDevice.Handlers.Remove(call);
	}

	// The bookshelf of a user who logged in with the button (admin or guest), the device's calls kept.
	void Shelf(string login = "AdminLoginButton")
	{
		Net.EnsureServer();
		TestApp.Start();
		foreach (var call in new[] { "CopyText", "CallPhone", "OpenAuthSetting" })
		{
			// Copied into a local so each handler closes over its own call name.
			string name = call;
			// Each handler returns null as the device's result after recording the call.
			AndroidDevice.Handlers[name] = args => { device.Add(name + " " + string.Join(",", args)); return null; };
		}
		Click("MainLayer/Panel/" + login);
	}

	static void Click(string path)
	{
		// Click and Send both settle after acting, so the asserts that follow see whatever the
		// action set off.
		Player.Click(path);
		Player.Settle();
	}

	static void Send(MessageBase msg)
	{
		MessageCenter.Instance.SendMsg(msg);
		Player.Settle();
	}

	static bool Shown(string path)
	{
		// A panel counts as shown only when its CanvasGroup alpha is exactly 1; a panel that is
		// still fading in or out counts as not shown.
		return GameObject.Find(path).GetComponent<CanvasGroup>().alpha == 1;
	}

	static string TextAt(string path)
	{
		return GameObject.Find(path).GetComponent<Text>().text;
	}

	[Fact]
	public void HelpAndQAOpenFromTheMenuCopyAndCallAndClose()
	{
		Shelf();
		Click(Domain + "helpButton");
		Assert.True(Shown("Canvas/HelpPanel"));
		Click("Canvas/HelpPanel/CloseButton");
		Assert.False(Shown("Canvas/HelpPanel"));

		Click(Domain + "QAButton");
		Assert.True(Shown("Canvas/QAPanel"));
		Click("Canvas/QAPanel/CopyButton");
		Click("Canvas/QAPanel/CallButton");
		// The expected list fixes the order of the two device calls as well as the numbers the QA
		// panel passes to them.
		Assert.Equal(new[] { "CopyText 10000", "CallPhone 4000000000" }, device);
		Click("Canvas/QAPanel/CloseButton");
		Assert.False(Shown("Canvas/QAPanel"));
	}

	[Fact]
	public void ThePermissionsPromptOpensTheDevicesSettings()
	{
		Shelf();
		var heard = Net.Listen<ApplicationManager>(27010);
		// Message 15082 opens the permissions panel; the settings button should then send 27010
		// once.
		Send(new MessageBase(15082));
		Assert.True(Shown("Canvas/AuthPanel"));
		Click("Canvas/AuthPanel/buttom/SettingButton");
		// OpenAuthSetting is called with no arguments, so the joined text is empty and the entry
		// ends in a space.
		Assert.Equal(new[] { "OpenAuthSetting " }, device);
		Assert.Equal(1, heard.Count(27010));
		Click("Canvas/AuthPanel/buttom/CloseButton");
		Assert.False(Shown("Canvas/AuthPanel"));
	}

	[Fact]
	public void TheShopTabHandsTheShopPageToTheWebViewWhichGoesBackAndClosesOnThePagesMessage()
	{
		Shelf();
		Click(Tabs + "ShopButton");
		var web = GameObject.Find("Canvas/WebViewPanel").GetComponent<UniWebView>();
		Assert.Equal("http://127.0.0.1:18080/free/shop/index.html", web.Url);
		Assert.True(web.Visible);
		Assert.Equal("发现", TextAt("Canvas/BrowserMainPanel/titlePanel/text"));

		// A second page shows the title's back button, which goes back to the shop.
		web.Load("http://127.0.0.1:18080/config/updateinfo.txt");
		Player.Settle();
		Assert.True(Shown("Canvas/BrowserMainPanel/titlePanel/Back"));
		Click("Canvas/BrowserMainPanel/titlePanel/Back");
		Assert.Equal("http://127.0.0.1:18080/free/shop/index.html", web.Url);
		Assert.False(Shown("Canvas/BrowserMainPanel/titlePanel/Back"));

		web.Load("uniwebview://close");
		Player.Settle();
		Assert.Null(GameObject.Find("Canvas/WebViewPanel").GetComponent<UniWebView>());

		// Another tab closes a view opened again.
		Click(Tabs + "CloudButton");
		Click(Tabs + "ShopButton");
		// The shop tab creates the view again; switching to the cloud tab then removes it.
		Assert.NotNull(GameObject.Find("Canvas/WebViewPanel").GetComponent<UniWebView>());
		Click(Tabs + "CloudButton");
		Assert.Null(GameObject.Find("Canvas/WebViewPanel").GetComponent<UniWebView>());
	}

	[Fact]
	public void AGuestHasNoShopAndAPageThatFailsShowsTheRetry()
	{
		Shelf("GuestLoginButton");
		// For a guest the ShopButton exists but is inactive; transform.Find reaches inactive
		// children where GameObject.Find would not.
		Assert.False(GameObject.Find("Canvas/BrowserMainPanel/bottomPanel").transform.Find("ShopButton").gameObject.activeSelf);

		// The open event is sent straight on the bus, so a guest's view opens even without the
		// shop tab.
		Send(new StringMessage(UIEvent.EVENT_WEBVIEW_OPEN, "http://127.0.0.1:18080/free/shop/missing.html"));
		var web = GameObject.Find("Canvas/WebViewPanel").GetComponent<UniWebView>();
		Assert.False(web.Visible);
		Assert.True(Shown("Canvas/WebViewPanel/error"));
		Click("Canvas/WebViewPanel/error/Button");
		// Retry loads the same URL again, which fails again, so the error stays shown and the view
		// stays hidden.
		Assert.Equal("http://127.0.0.1:18080/free/shop/missing.html", web.Url);
		Assert.True(Shown("Canvas/WebViewPanel/error"));
	}

	[Fact]
	public void TheYesNoDialogSendsTheAnswersMessagesAndCloses()
	{
		Shelf();
		var heard = Net.Listen<ApplicationManager>(27101, 27102);
		// The same dialog is shown twice and answered once with each button; only the answered
		// button's messages are sent.
		foreach (var answer in new[] { "YesButton", "NoButton" })
		{
			Send(new ObjectMessage(SSID.SHOWTIPS, new TipsBean
			{
				title = "标题", message = "确定?", buttonNames = new[] { "是", "否" },
				yesmsgs = new[] { new MessageBase(27101) }, nomsgs = new[] { new MessageBase(27102) },
			}));
			Assert.True(Shown("DialogTip"));
			Assert.Equal("确定?", TextAt("DialogTip/div/errormsg"));
			Assert.Equal("否", TextAt("DialogTip/div/NoButton/Text"));
			Click("DialogTip/div/" + answer);
			// Half a second lets the dialog finish closing before its alpha is checked.
			Player.Run(0.5);
			Assert.False(Shown("DialogTip"));
		}
		Assert.Equal(new ushort[] { 27101, 27102 }, heard.got.ConvertAll(m => m.msgID));
	}

	[Fact]
	public void AToastClosesItselfOrOnItsTapWhichSendsItsMessages()
	{
		Shelf();
		// Not settled: the toast's own closing is a coroutine.
		MessageCenter.Instance.SendMsg(new ObjectMessage(15003, new TipsBean { message = "已暂停" }));
		// 0.6 s into the plain toast it is shown, and by 2.8 s it has closed itself.
		Player.Run(0.6);
		Assert.True(Shown("Canvas/NotifyTips"));
		Assert.Equal("已暂停", TextAt("Canvas/NotifyTips/Button/errormsg"));
		Player.Run(2.2);
		Assert.False(Shown("Canvas/NotifyTips"));

		var heard = Net.Listen<ApplicationManager>(27101);
		Send(new ObjectMessage(15003, new TipsBean { message = "去看看", yesmsgs = new[] { new MessageBase(27101) } }));
		// A toast with yesmsgs is still shown after 2.6 s, later than the plain toast stayed; the
		// tap then closes it and sends 27101 once.
		Player.Run(2.6);
		Assert.True(Shown("Canvas/NotifyTips"));
		Click("Canvas/NotifyTips/Button");
		Player.Run(0.6);
		Assert.False(Shown("Canvas/NotifyTips"));
		Assert.Equal(1, heard.Count(27101));

		// A toast over one that is still shown closes by itself, and its tap sends nothing the earlier toast asked for.
		MessageCenter.Instance.SendMsg(new ObjectMessage(15003, new TipsBean { message = "已暂停" }));
		// A second plain toast sent 1 s into the first; 4 s later nothing is shown, so the second
		// also closed by itself.
		Player.Run(1);
		MessageCenter.Instance.SendMsg(new ObjectMessage(15003, new TipsBean { message = "已暂停" }));
		Player.Run(4);
		Assert.False(Shown("Canvas/NotifyTips"));
		Send(new ObjectMessage(15003, new TipsBean { message = "去看看", yesmsgs = new[] { new MessageBase(27101) } }));
		// A plain toast sent right after one with messages: the tap that follows closes it, but
		// the count stays at 1, so the earlier toast's messages are not sent again.
		MessageCenter.Instance.SendMsg(new ObjectMessage(15003, new TipsBean { message = "已暂停" }));
		Player.Run(0.6);
		Click("Canvas/NotifyTips/Button");
		Player.Run(0.6);
		Assert.False(Shown("Canvas/NotifyTips"));
		Assert.Equal(1, heard.Count(27101));
	}

	[Fact]
	public void ATipShowsOnlyForItsIdAndCloses()
	{
		Shelf();
		// Only the tip whose id is 32944 opens CustomTips; the one with id 3 leaves it hidden.
		Send(new ObjectMessage(SSID.SHOW_HIT, new TipsBean { id = 3, title = "提示", message = "别处" }));
		Assert.False(Shown("Canvas/CustomTips"));
		Send(new ObjectMessage(SSID.SHOW_HIT, new TipsBean { id = 32944, title = "提示", message = "长按删除" }));
		Player.Run(0.4);
		Assert.True(Shown("Canvas/CustomTips"));
		Assert.Equal("长按删除", TextAt("Canvas/CustomTips/anim/message"));
		// Message 15006 with the same id closes the tip.
		Send(new ObjectMessage(15006, new TipsBean { id = 32944 }));
		Player.Run(0.6);
		Assert.False(Shown("Canvas/CustomTips"));
	}

	[Fact]
	public void AHandlersExceptionOnASentMessageIsLoggedAndTheAppGoesOn()
	{
		Shelf();
		var logged = new List<string>();
		var sink = Debug.Sink;
		// The sink is replaced rather than chained, so the expected exceptions are only counted;
		// finally restores it even if Execute throws.
		Debug.Sink = (type, text) => logged.Add(text);
		try
		{
			// Bare toast and tip messages: their handlers read a TipsBean that is not there.
			Player.Execute("send 15003");
			Player.Execute("send 15005");
		}
		finally { Debug.Sink = sink; }
		// Each of the two bare messages logs one NullReferenceException, and the help button still
		// opens its panel afterwards.
		Assert.Equal(2, logged.FindAll(l => l.Contains("NullReferenceException")).Count);
		Click(Domain + "helpButton");
		Assert.True(Shown("Canvas/HelpPanel"));
	}

	[Fact]
	public void TheLoadingSpinnerTurnsUntilTheSubAppHasOpened()
	{
		Shelf();
		var spinner = GameObject.Find("SystemBgCanvas/LoadingPanel/Image").transform;
		Send(new MessageBase(SSID.ENTER_APP_NEW));
		Assert.True(Shown("SystemBgCanvas/LoadingPanel"));
		Player.Run(0.3);
		// After 0.3 s the spinner's z angle has moved off zero, so it turns while the loading
		// panel is shown.
		Assert.NotEqual(0f, spinner.localEulerAngles.z);
		Send(new MessageBase(SSID.LOADSUB_APP_FINISH));
		Assert.False(Shown("SystemBgCanvas/LoadingPanel"));
		float stopped = spinner.localEulerAngles.z;
		Player.Run(0.3);
		// Once the sub-app's finish message arrives, the panel hides and the angle stays where it
		// stopped.
		Assert.Equal(stopped, spinner.localEulerAngles.z);
	}

	[Fact]
	public void TheTurnPromptShowsForAnotherOrientationUntilTheDeviceTurns()
	{
		Shelf();
		// A bean with no screenOrientation set leaves the prompt hidden while the screen is
		// portrait.
		Send(new ObjectMessage(msgIDDefine.ChangeScene, new SceneBean("BrowserSceneugui", SceneType.inbulid)));
		Assert.False(Shown("SystemBgCanvas/ScreenOrientationPanel"));

		// A landscape-left scene on a portrait screen shows the prompt with its landscape text.
		Send(new ObjectMessage(msgIDDefine.ChangeScene, new SceneBean("ExtendScene", SceneType.extend) { screenOrientation = ScreenOrientation.LandscapeLeft }));
		Assert.True(Shown("SystemBgCanvas/ScreenOrientationPanel"));
		Assert.Equal("请旋转手机 切换横屏", TextAt("SystemBgCanvas/ScreenOrientationPanel/Text"));
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Player.Run(0.1);
		Assert.False(Shown("SystemBgCanvas/ScreenOrientationPanel"));
		// Turning the screen to match hides the panel within 0.1 s and sets the text back to its
		// shorter form.
		Assert.Equal("请旋转手机", TextAt("SystemBgCanvas/ScreenOrientationPanel/Text"));
	}

	[Fact]
	public void TheCanvasScalesByWidthInLandscapeAndByHeightInPortrait()
	{
		Shelf();
		var scaler = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
		Screen.orientation = ScreenOrientation.LandscapeRight;
		Send(new MessageBase(15027));
		// Message 15027 has the scaler read Screen.orientation again: landscape gives
		// matchWidthOrHeight 1 and portrait gives 0.
		Assert.Equal(1f, scaler.matchWidthOrHeight);
		Screen.orientation = ScreenOrientation.Portrait;
		Send(new MessageBase(15027));
		Assert.Equal(0f, scaler.matchWidthOrHeight);
	}
}

// The generic web view's events (CallbackFromWebToUnity) and the bound button (ButtonBinder with its
// ButtonParameter) that panels rest on.
public class WebViewAndBinderTests
{
	/// <summary>
	/// The data instance the bound button is wired to; Open records each context it is called with.
	/// </summary>
	public class Shelf
	{
		public readonly List<object> opened = new List<object>();
		public void Open(object context) { opened.Add(context); }
	}

	[Fact]
	public void TheGenericWebViewReportsItsPagesAsTextAndKeepsItsObjectUntilDestroyed()
	{
		Net.EnsureServer();
		TestApp.Start();
		var web = new GameObject("Page").AddComponent<CallbackFromWebToUnity>();
		var heard = new List<string>();
		web.OnPageFinished.AddListener(text => heard.Add(text));
		// Error texts are cut at '@' and only the status before it is kept, so the missing page is
		// heard as "404".
		web.OnPageErrorReceived.AddListener(text => heard.Add(text.Split('@')[0]));
		web.OnReceived.AddListener(text => heard.Add(text));

		web.LoadFromFile("http://127.0.0.1:18080/free/shop/index.html", (int)UniWebViewTransitionEdge.Top, 0, 100);
		Player.Settle();
		// The loading arguments leave the frame 100 from the top, at full screen width and height,
		// as asserted.
		Assert.Equal(new Rect(0, 100, Screen.width, Screen.height), web._webView.Frame);
		web._webView.Load("uniwebview://buy?id=7");
		web.LoadFromFile("http://127.0.0.1:18080/free/none.html", 0, 0, 0, 10, 10);
		Player.Settle();
		Assert.Equal(new[] { "200@http://127.0.0.1:18080/free/shop/index.html", "uniwebview://buy?id=7", "404" }, heard);

		web.destroy();
		Player.Settle();
		// destroy drops only the UniWebView component and leaves the object named WebView;
		// DestroyWebView then removes the object.
		Assert.Null(web._webView);
		Assert.Null(GameObject.Find("WebView").GetComponent<UniWebView>());
		web.DestroyWebView();
		Player.Settle();
		Assert.Null(GameObject.Find("WebView"));
	}

	[Fact]
	public void ABoundButtonCallsItsCommandWithTheContextOnceInteractableAndOnADoubleClickWhenAsked()
	{
		TestApp.Start();
		var shelf = new Shelf();
		var root = new GameObject("Shelf");
		root.AddComponent<ObservableBehaviour>().DataInstance = shelf;
		var go = new GameObject("Open");
		// The object stays inactive while the binder is set up, so it binds to Open only on
		// activation.
		go.SetActive(false);
		go.transform.SetParent(root.transform, false);
		var binder = go.AddComponent<ButtonBinder>();
		go.AddComponent<ButtonParameter>();
		binder.OnClickBinding.MemberName = "Open";
		go.SetActive(true);
		var button = go.GetComponent<Button>();

		button.onClick.Invoke();
		// The command receives the ObservableBehaviour's DataInstance, the shelf itself, as its
		// context.
		Assert.Equal(new object[] { shelf }, shelf.opened);
		// A CanvasGroup on the root with interactable false stops the click, so the count stays at
		// 1.
		root.AddComponent<CanvasGroup>().interactable = false;
		button.onClick.Invoke();
		Assert.Single(shelf.opened);

		root.GetComponent<CanvasGroup>().interactable = true;
		binder.doubleClick = true;
		Player.Run(0.3);
		button.onClick.Invoke();
		Assert.Single(shelf.opened);
		button.onClick.Invoke();
		Assert.Equal(2, shelf.opened.Count);
		// With doubleClick set, the first click of a pair calls nothing, the second calls Open,
		// and a third click does not call it again.
		button.onClick.Invoke();
		Assert.Equal(2, shelf.opened.Count);
	}
}
