// What the network tests share: the server stand-in (started in this process unless one already
// answers on its port, as under ./start or .ci/run), the app started and logged in by a click on the
// login screen, and listeners that keep what the app sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using ObdaZa;
using UnityEngine;

public static class Net
{
	static BucketServer server;

	public static string Root { get { return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../..")); } }
	public static string Bucket { get { return Path.Combine(Root, "stubs/server/bucket"); } }

	public static void EnsureServer()
	{
		if (server != null) return;
		string settings = Path.Combine(Root, "stubs/server/settings.json");
		var json = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(settings));
		try
		{
			using (new TcpClient((string)json["host"], (int)json["port"])) return;
		}
		catch (SocketException) { }
		server = BucketServer.Start(settings);
	}

	/// <summary>A new start of the app on dataFolder (a new one when null), then a click on the login
	/// screen's button (beforeLogin runs first; a start that restores its last user has no button to click).</summary>
	public static void StartApp(string login = "GuestLoginButton", string dataFolder = null, Action beforeLogin = null)
	{
		EnsureServer();
		TestApp.Start(dataFolder);
		Player.Settle();
		if (beforeLogin != null) beforeLogin();
		Player.Click("MainLayer/Panel/" + login);
		Player.Settle();
	}

	public static void Send(MessageBase msg)
	{
		MessageCenter.Instance.SendMsg(msg);
	}

	public static Heard Listen<TManager>(params ushort[] ids) where TManager : MsgManagerBase<TManager>, new()
	{
		var heard = new Heard();
		Singleton<TManager>.Instance.RegisterMessage(heard, ids);
		return heard;
	}

	/// <summary>Runs frames until cond holds (at most seconds).</summary>
	public static bool Until(Func<bool> cond, double seconds = 15)
	{
		var end = DateTime.Now.AddSeconds(seconds);
		while (!cond() && DateTime.Now < end)
		{
			Engine.Frame();
			System.Threading.Thread.Sleep(5);
		}
		return cond();
	}

	public static long Length(string path)
	{
		return File.Exists(path) ? new FileInfo(path).Length : -1;
	}
}

public class Heard : IMessageListener
{
	public readonly List<MessageBase> got = new List<MessageBase>();
	public bool HandleMessage(MessageBase msg) { got.Add(msg); return true; }
	public int MessagePriority() { return 0; }

	public List<T> Values<T>(ushort id) where T : class
	{
		var list = new List<T>();
		foreach (var m in got)
			if (m.msgID == id && m is ObjectMessage && ((ObjectMessage)m).value is T) list.Add((T)((ObjectMessage)m).value);
		return list;
	}

	public int Count(ushort id)
	{
		return got.FindAll(m => m.msgID == id).Count;
	}
}
