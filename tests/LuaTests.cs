// A sub-app's Lua scripts: XLuaLoader's require of its entry script and the modules it
// requires, the loader's calls from Lua, Back to the bookshelf, and XluaHotfixCtrl's bundle scripts
// taking the place of an XLuaBehaviour's own, run in the behaviour's environment; an error message's Lua chunk.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using ObdaZa;
using UnityEngine;
using UnityEngine.SceneManagement;
using XLua;
using Xunit;

public class LuaTests : IDisposable
{
	/// <summary>
	/// Every text that reaches Debug.Sink during a test is kept here, so asserts can look for Lua
	/// print output, which arrives prefixed with "LUA: ".
	/// </summary>
	readonly List<string> logs = new List<string>();
	/// <summary>
	/// The sink in place before this test, captured when the field is initialized so the
	/// constructor can chain to it and Dispose can put it back.
	/// </summary>
	readonly Action<LogType, string> sink = Debug.Sink;

	public LuaTests()
	{
		// The replacement records each text and then forwards it to the earlier sink. It is
		// installed before TestApp.Start, so start-up logs are captured too.
		Debug.Sink = (type, text) => { logs.Add(text); sink(type, text); };
		TestApp.Start();
	}

	public void Dispose()
	{
		// Putting the earlier sink back stops later tests from writing into this instance's list.
		Debug.Sink = sink;
	}

	class Listener : IMessageListener
	{
		public readonly List<MessageBase> got = new List<MessageBase>();
		/// <summary>
		/// Keeps every message it is handed, in arrival order.
		/// </summary>
		public bool HandleMessage(MessageBase msg) { got.Add(msg); return true; }
		public int MessagePriority() { return 0; }
	}

	// The loader from its prefab, its entry script written as dir/lua/main.lua.
	static XLuaLoader Loader(string main)
	{
		// helper.lua is written beside main.lua, so a require of 'helper' is served from the
		// folder, while the first test supplies 'util' only through luaScripts.
		string dir = Path.Combine(TestApp.NewFolder(), "lua");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "main.lua"), main);
		File.WriteAllText(Path.Combine(dir, "helper.lua"), "return { name = 'helper' }");
		var loader = XLuaLoader.Instance;
		// The path uses forward slashes whatever separator Path.Combine produced.
		loader.Path = dir.Replace('\\', '/') + "/main.lua";
		return loader;
	}

	[Fact]
	public void TheLoaderRequiresItsScriptWhichCallsTheLoader()
	{
		// The script reaches the loader as the Lua global loader, sets and reads data through it,
		// and ends by calling loadfinish.
		var loader = Loader(@"
			local util = require 'util'
			local helper = require 'helper'
			print('main ' .. util.name .. ' ' .. helper.name)
			loader:SetData('score', 42)
			print('score ' .. loader:GetData('score'))
			loader:loadfinish()");
		// util has no file on disk and is keyed by module name in luaScripts, so this test shows
		// require taking modules from both sources.
		loader.luaScripts["util"] = new TextAsset("util.lua", Encoding.UTF8.GetBytes("return { name = 'util' }"));
		bool finished = false;
		// finished can only turn true through loadfinish, which is called from inside the Lua
		// script.
		loader.initSuccess.AddListener(() => finished = true);

		loader.require();

		// The loader is the clone of its prefab, hence the "(Clone)" suffix in its name.
		Assert.Equal("XluaLoader(Clone)", loader.name);
		Assert.Contains("LUA: main util helper", logs);
		Assert.Contains("LUA: score 42", logs);
		// Lua numbers come back to C# as double, so the 42 set in Lua reads back as 42.0.
		Assert.Equal(42.0, loader.GetData("score"));
		Assert.True(finished);
	}

	[Fact]
	public void AFailedRequireOrASecondOneReportsInitFailed()
	{
		var loader = Loader("require 'missing'");
		int failed = 0;
		loader.initFailed.AddListener(() => failed++);

		loader.require();
		Assert.Equal(1, failed);
		// A second require after the failed one fires initFailed again, so the count is one per
		// call, and it also logs the text checked below.
		loader.require();
		Assert.Equal(2, failed);
		Assert.Contains(logs, l => l.Contains("Xlua库未被释放"));
	}

	[Fact]
	public void BackFromLuaSendsTheBookshelfSceneOnTheBus()
	{
		var heard = new Listener();
		// heard is registered with the application manager for id 27014, on which Back's scene
		// message is expected.
		Singleton<ApplicationManager>.Instance.RegisterMessage(heard, 27014);

		Loader("loader:Back()").require();
		Player.Settle();

		// Assert.Single fails unless exactly one message reached the listener; its value must be a
		// SceneBean for the bookshelf scene.
		var msg = Assert.Single(heard.got) as ObjectMessage;
		Assert.Equal("BrowserSceneugui", (msg.value as SceneBean).name);
		Assert.True(SceneManager.GetSceneByName("BrowserSceneugui").IsValid());
	}

	[Fact]
	public void ABehavioursScriptIsSwappedForTheBundlesAndRunsInItsOwnEnvironment()
	{
		// The bundle is a zip holding one entry, Door.lua.txt. Its name matches the first
		// behaviour's object name, so only Door's script is replaced.
		string bundle = Path.Combine(TestApp.NewFolder(), "xlua.bundle");
		using (var zip = ZipFile.Open(bundle, ZipArchiveMode.Create))
		using (var w = new StreamWriter(zip.CreateEntry("Door.lua.txt").Open()))
			w.Write("print('bundle ' .. self.name); _Global:SetData('seen', self.name)\n" +
				"function start() print('start ' .. target.name) end");
		var info = new XluaLoadInfo { resname = "xlua.bundle", type = InfoType.ABInfo, dataid = "app&xlua" };
		// info takes the bundle bytes; the order that carries it is sent to HotfixManager with
		// SUBAPP_CTRL_FINISHXLUAB before either behaviour exists.
		info.handleData(File.ReadAllBytes(bundle));
		var order = new OrderBase();
		order.needhandleRes.Add(info);
		HotfixManager.Instance.SendMsg(new ObjectMessage(MessageDef.SUBAPP_CTRL_FINISHXLUAB, order));

		var door = Behaviour("Door", "print('own door')");
		// Lamp has no entry in the bundle, so its own script runs. It prints start, which is nil
		// in its environment, and that gives the tab-separated "nil" checked below.
		var lamp = Behaviour("Lamp", "print('own lamp', start)");
		Player.Settle();

		var ctrl = UnityEngine.Object.FindObjectOfType<XluaHotfixCtrl>();
		Assert.Contains("LUA: bundle Door", logs);
		// start, defined by the bundle's script, sees target, which comes from the behaviour's
		// InjectionParam.
		Assert.Contains("LUA: start Target", logs);
		Assert.DoesNotContain("LUA: own door", logs);
		Assert.Contains("LUA: own lamp\tnil", logs);
		Assert.Equal("Door", ctrl.GetData("seen"));
		// start stays in Door's scriptEnv, which shows that the bundle's script ran in that
		// environment.
		Assert.NotNull(door.scriptEnv.Get<LuaFunction>("start"));
	}

	static XLuaBehaviour Behaviour(string name, string script)
	{
		var go = new GameObject(name);
		// The object stays inactive while luaScript and injections are set, so the behaviour
		// starts only on activation, with both already in place.
		go.SetActive(false);
		var b = go.AddComponent<XLuaBehaviour>();
		b.luaScript = new TextAsset(name + ".lua", Encoding.UTF8.GetBytes(script));
		b.injections = new[] { new InjectionParam { name = "target", value = new GameObject("Target") } };
		go.SetActive(true);
		return b;
	}

	[Fact]
	public void AnErrorMessageRunsTheErrorChunkInTheLoadersLua()
	{
		var loader = Loader("loader:loadfinish()");
		loader.require();
		var panel = new GameObject("LuaBehavior_Error");
		panel.transform.SetParent(new GameObject("ErrorController").transform);
		// The panel is found by its name under an ErrorController parent and starts hidden, so
		// activeSelf turning true shows that the error chunk opened it.
		panel.SetActive(false);

		SubScene.SSMessageManager.Instance.ReceiveMessage("ThrowErrorException", "it's broken");

		Assert.True(panel.activeSelf);
		// The error message's text ends up in the loader's data under ErrorContent.
		Assert.Equal("it's broken", loader.GetData("ErrorContent"));
	}

	[Fact]
	public void ASubAppsLuaListensToTheModelLoads()
	{
		var loader = Loader(@"
			CS.SubScene.SSMessageManager.Instance.LoadModel:AddListener(function(name) loader:SetData('model', name) end)
			CS.SubScene.SSMessageManager.Instance:ReceiveMessage('LoadModel', 'heart')");
		loader.require();

		Assert.Equal("heart", loader.GetData("model"));
		// After Clear, a later LoadModel no longer reaches the Lua listener, so model stays
		// "heart".
		SubScene.SSMessageManager.Instance.ReceiveMessage("Clear");
		SubScene.SSMessageManager.Instance.ReceiveMessage("LoadModel", "lung");
		Assert.Equal("heart", loader.GetData("model"));
	}
}
