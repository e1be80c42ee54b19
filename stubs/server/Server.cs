// Stand-in for the app's web server: on the host and port of its settings file it serves the bucket
// folder as static files (with HTTP Range: 206 and Content-Range, 416 past the end) and answers the
// calls the app makes (WebHelper, httpconfig.json), from the bucket's folders and the request:
//   /sns/oauth2/access_token, /sns/oauth2/refresh_token, /sns/userinfo  as WeChat's OAuth API: a
//     sign-in code "<account>-<n>" (as the WeChat stand-in hands out) belongs to the user whose folder
//     is users/<account>/ (userinfo.json, head.png); tokens are signed with the app secret, so they
//     hold across restarts.
//   /api/freeapps (mid)  the sub-apps in <mid>/: each folder with a newest/ release.
//   /api/userapps (mid, union_id)  the sub-apps of <mid>/ the user has, from users/<union_id>/apps.txt,
//     one "mid/cid|activateTime|lastUseTime|usedTime|useProgress" a line.
// Run: Server.exe [settings.json]; it serves until it is stopped.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;
using IOFile = System.IO.File;

/// <summary>
/// Serves the settings' host and port with an HttpListener: each accepted request re-arms
/// BeginGetContext before it is answered, so requests are handled side by side on pool threads, and
/// a failure while answering is logged and the response aborted. Answer merges the query string
/// with a form-encoded body and picks a handler by path; any other path is served by StaticFile
/// from inside the bucket folder, with a single byte range at most. Sign-in tokens are HMAC-signed
/// strings holding their kind, account and expiry, which AccountOf checks on each use, so the
/// server keeps no token store.
/// </summary>
public class BucketServer
{
	readonly HttpListener listener = new HttpListener();
	readonly string bucket, appid, secret;
	public readonly string RootUrl;

	BucketServer(string settingsPath)
	{
		var settings = JObject.Parse(IOFile.ReadAllText(settingsPath));
		bucket = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(settingsPath)), (string)settings["bucket"]));
		appid = (string)settings["wx_appid"];
		secret = (string)settings["wx_secret"];
		RootUrl = "http://" + settings["host"] + ":" + settings["port"] + "/";
		listener.Prefixes.Add(RootUrl);
	}

	/// <summary>Starts serving on the settings' address; the server answers on pool threads.</summary>
	public static BucketServer Start(string settingsPath)
	{
		var server = new BucketServer(settingsPath);
		server.listener.Start();
		server.listener.BeginGetContext(server.Accept, null);
		return server;
	}

	public void Stop()
	{
		listener.Close();
	}

	public static int Main(string[] args)
	{
		string settings = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json");
		var server = Start(settings);
		Console.WriteLine("[server] serving " + server.bucket + " at " + server.RootUrl);
		new ManualResetEvent(false).WaitOne();
		return 0;
	}

	void Accept(IAsyncResult result)
	{
		HttpListenerContext context;
		try
		{
			context = listener.EndGetContext(result);
			listener.BeginGetContext(Accept, null);
		}
		catch (Exception)
		{
			return;
		}
		try
		{
			Answer(context);
		}
		catch (Exception e)
		{
			Console.WriteLine("[server] " + context.Request.Url + ": " + e.Message);
			try { context.Response.Abort(); } catch (Exception) { }
		}
	}

	void Answer(HttpListenerContext context)
	{
		var request = context.Request;
		NameValueCollection args = new NameValueCollection(request.QueryString);
		if (request.HasEntityBody)
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				args.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
		switch (request.Url.AbsolutePath)
		{
			case "/sns/oauth2/access_token": Json(context, AccessToken(args)); break;
			case "/sns/oauth2/refresh_token": Json(context, RefreshToken(args)); break;
			case "/sns/userinfo": Json(context, UserInfo(args)); break;
			case "/api/freeapps": Json(context, new JArray(Apps(args["mid"]).Select(app => FreeApp(args["mid"], app)))); break;
			case "/api/userapps": Json(context, UserApps(args["mid"], args["union_id"])); break;
			default: StaticFile(context); break;
		}
	}

	// ---- WeChat sign-in ----

	static JObject Error(int code, string message)
	{
		return new JObject { ["errcode"] = code, ["errmsg"] = message };
	}

	string UserFolder(string account)
	{
		if (string.IsNullOrEmpty(account) || account.IndexOfAny(new[] { '/', '\\', '.' }) >= 0) return null;
		string folder = Path.Combine(bucket, "users", account);
		return IOFile.Exists(Path.Combine(folder, "userinfo.json")) ? folder : null;
	}

	string OpenId(string account)
	{
		return "o" + Hex(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(appid + "/" + account))).Substring(0, 27);
	}

	// "<kind>.<account>.<expiry>.<signature>", signed with the app secret.
	string Token(string kind, string account, TimeSpan life)
	{
		string body = kind + "." + account + "." + DateTimeOffset.UtcNow.Add(life).ToUnixTimeSeconds();
		return body + "." + Sign(body);
	}

	string AccountOf(string token, string kind)
	{
		string[] parts = (token ?? "").Split('.');
		if (parts.Length != 4 || parts[0] != kind) return null;
		string body = parts[0] + "." + parts[1] + "." + parts[2];
		long expiry;
		if (Sign(body) != parts[3] || !long.TryParse(parts[2], out expiry) || expiry < DateTimeOffset.UtcNow.ToUnixTimeSeconds()) return null;
		return UserFolder(parts[1]) == null ? null : parts[1];
	}

	string Sign(string text)
	{
		using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
			return Hex(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
	}

	static string Hex(byte[] bytes)
	{
		return string.Concat(bytes.Select(b => b.ToString("x2")));
	}

	JObject Tokens(string account, string refresh)
	{
		return new JObject
		{
			["access_token"] = Token("access", account, TimeSpan.FromSeconds(7200)),
			["expires_in"] = 7200,
			["refresh_token"] = refresh ?? Token("refresh", account, TimeSpan.FromDays(30)),
			["openid"] = OpenId(account),
			["scope"] = "snsapi_userinfo",
			["unionid"] = account
		};
	}

	JObject AccessToken(NameValueCollection args)
	{
		if (args["appid"] != appid) return Error(40013, "invalid appid");
		if (args["secret"] != secret) return Error(40125, "invalid appsecret");
		if (args["grant_type"] != "authorization_code") return Error(40002, "invalid grant_type");
		string code = args["code"] ?? "";
		int dash = code.LastIndexOf('-');
		string account = dash > 0 ? code.Substring(0, dash) : null;
		// Here a sign-in code is accepted whenever its text before the last dash names a user
		// folder, and it may be used any number of times; WeChat's own codes work only once and
		// lapse after five minutes.
		if (UserFolder(account) == null) return Error(40029, "invalid code");
		return Tokens(account, null);
	}

	JObject RefreshToken(NameValueCollection args)
	{
		if (args["appid"] != appid) return Error(40013, "invalid appid");
		if (args["grant_type"] != "refresh_token") return Error(40002, "invalid grant_type");
		string account = AccountOf(args["refresh_token"], "refresh");
		if (account == null) return Error(40030, "invalid refresh_token");
		return Tokens(account, args["refresh_token"]);
	}

	JObject UserInfo(NameValueCollection args)
	{
		string account = AccountOf(args["access_token"], "access");
		if (account == null) return Error(40001, "invalid credential, access_token is invalid or not latest");
		if (args["openid"] != OpenId(account)) return Error(40003, "invalid openid");
		string folder = UserFolder(account);
		var info = JObject.Parse(IOFile.ReadAllText(Path.Combine(folder, "userinfo.json")));
		info["openid"] = OpenId(account);
		info["unionid"] = account;
		info["headimgurl"] = IOFile.Exists(Path.Combine(folder, "head.png")) ? RootUrl + "users/" + account + "/head.png" : "";
		return info;
	}

	// ---- sub-app lists ----

	// The sub-apps of a bucket folder: its folders with a newest/ release.
	IEnumerable<string> Apps(string mid)
	{
		if (string.IsNullOrEmpty(mid) || mid.IndexOfAny(new[] { '/', '\\', '.' }) >= 0) return new string[0];
		string folder = Path.Combine(bucket, mid);
		if (!Directory.Exists(folder)) return new string[0];
		return Directory.GetDirectories(folder).Where(d => Directory.Exists(Path.Combine(d, "newest")))
			.Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal);
	}

	// The name in the newest release's appinfo.txt ("appname:..."), or the id.
	string AppName(string mid, string cid)
	{
		string info = Path.Combine(bucket, mid, cid, "newest", cid + "_config", "appinfo.txt");
		if (IOFile.Exists(info))
			foreach (string line in IOFile.ReadAllLines(info))
				if (line.StartsWith("appname:")) return line.Substring("appname:".Length).Trim();
		return cid;
	}

	JObject FreeApp(string mid, string cid)
	{
		return new JObject { ["mid"] = mid, ["cid"] = cid, ["url"] = RootUrl + mid + "/" + cid, ["cName"] = AppName(mid, cid) };
	}

	JArray UserApps(string mid, string unionid)
	{
		var list = new JArray();
		string folder = UserFolder(unionid);
		string owned = folder == null ? null : Path.Combine(folder, "apps.txt");
		if (owned == null || !IOFile.Exists(owned)) return list;
		var apps = new HashSet<string>(Apps(mid));
		foreach (string line in IOFile.ReadAllLines(owned))
		{
			string[] f = line.Trim().Split('|');
			string[] id = f[0].Split('/');
			if (id.Length != 2 || id[0] != mid || !apps.Contains(id[1])) continue;
			var app = FreeApp(mid, id[1]);
			app["uid"] = unionid;
			app["openid"] = OpenId(unionid);
			app["activateTime"] = f.Length > 1 ? f[1] : "";
			app["lastUseTime"] = f.Length > 2 ? f[2] : "";
			app["usedTime"] = f.Length > 3 ? f[3] : "";
			app["useProgress"] = f.Length > 4 ? f[4] : "";
			app["other"] = "";
			list.Add(app);
		}
		return list;
	}

	// ---- answers ----

	static void Json(HttpListenerContext context, JToken answer)
	{
		Send(context.Response, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None)));
	}

	static void Send(HttpListenerResponse response, int status, string type, byte[] body)
	{
		response.StatusCode = status;
		response.ContentType = type;
		response.ContentLength64 = body.Length;
		response.OutputStream.Write(body, 0, body.Length);
		response.Close();
	}

	void StaticFile(HttpListenerContext context)
	{
		var response = context.Response;
		string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
		string path = Path.GetFullPath(Path.Combine(bucket, relative));
		if (!path.StartsWith(bucket + Path.DirectorySeparatorChar) || !IOFile.Exists(path))
		{
			Send(response, 404, "text/plain", Encoding.UTF8.GetBytes("Not Found"));
			return;
		}
		byte[] data = IOFile.ReadAllBytes(path);
		string type = ContentType(path);
		response.AddHeader("Accept-Ranges", "bytes");
		string range = context.Request.Headers["Range"];
		if (range == null)
		{
			Send(response, 200, type, data);
			return;
		}
		long first, last;
		if (!ParseRange(range, data.Length, out first, out last))
		{
			response.AddHeader("Content-Range", "bytes */" + data.Length);
			Send(response, 416, "text/plain", new byte[0]);
			return;
		}
		response.AddHeader("Content-Range", "bytes " + first + "-" + last + "/" + data.Length);
		byte[] part = new byte[last - first + 1];
		Array.Copy(data, first, part, 0, part.Length);
		Send(response, 206, type, part);
	}

	// "bytes=a-b", "bytes=a-" or "bytes=-n", within a file of length bytes.
	static bool ParseRange(string header, long length, out long first, out long last)
	{
		first = last = -1;
		if (!header.StartsWith("bytes=") || header.Contains(",")) return false;
		string[] ends = header.Substring(6).Split('-');
		if (ends.Length != 2) return false;
		if (ends[0].Length == 0)
		{
			long n;
			if (!long.TryParse(ends[1], out n) || n <= 0) return false;
			first = Math.Max(0, length - n);
			last = length - 1;
		}
		else
		{
			if (!long.TryParse(ends[0], out first)) return false;
			last = ends[1].Length == 0 ? length - 1 : long.TryParse(ends[1], out last) ? Math.Min(last, length - 1) : -1;
		}
		return first < length && last >= first;
	}

	static string ContentType(string path)
	{
		switch (Path.GetExtension(path).ToLowerInvariant())
		{
			case ".txt": return "text/plain; charset=utf-8";
			case ".html": return "text/html; charset=utf-8";
			case ".json": return "application/json; charset=utf-8";
			case ".png": return "image/png";
			default: return "application/octet-stream";
		}
	}
}
