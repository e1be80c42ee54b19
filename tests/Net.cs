// What the network tests share: the server stand-in (started in this process unless one already
// answers on its port, as under ./start or .ci/run), the app started with its shipped web settings,
// its database, a user, and listeners that keep what the app sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using ObdaZa;
using SimpleSQL;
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

	/// <summary>A new start of the app on dataFolder with the shipped settings, a database and a user.</summary>
	public static void StartApp(string dataFolder = null, UserInfoBean user = null)
	{
		EnsureServer();
		TestApp.Start(dataFolder);
		string assets = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets");
		JsonHelper.loadExtConfigJSON(File.ReadAllText(Path.Combine(assets, "extconfig.json")));
		JsonHelper.loadHttpConfigJSON(File.ReadAllText(Path.Combine(assets, "httpconfig.json")));
		var db = new GameObject("db").AddComponent<SimpleSQLManager>();
		db.workingName = "test.db";
		DBHelper.dbManager = db;
		if (user != null) new DataBase("userbean", user);
	}

	public static UserInfoBean User(int type, string unionid)
	{
		return new UserInfoBean { type = type, unionid = unionid };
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
