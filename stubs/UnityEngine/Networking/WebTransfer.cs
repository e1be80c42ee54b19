// The transfer behind the stand-ins of UnityEngine.WWW and UnityEngine.Networking.UnityWebRequest (not
// a Unity type): one request on its own thread, over HTTP with System.Net or from a local file
// (file:// or a rooted path). It reports the answer's status and headers, each block of the body and
// the end; the engine counts it as busy until it ends, and a reset of the engine aborts it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine.Networking
{
	internal sealed class WebTransfer
	{
		public string url;
		public string method = "GET";
		public readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public byte[] body;
		public string contentType;
		/// <summary>Seconds without an answer or data before the transfer fails; 0 waits for ever.</summary>
		public int timeout;
		/// <summary>Status code and response headers, before any data.</summary>
		public Action<long, Dictionary<string, string>> onResponse;
		public Action<byte[], int> onData;
		/// <summary>The end: null, or the error and whether it is a network error (not an HTTP status).</summary>
		public Action<string, bool> onEnd;

		volatile bool aborted;
		WebRequest web;

		static WebTransfer()
		{
			ServicePointManager.DefaultConnectionLimit = 32;
		}

		public bool Aborted { get { return aborted; } }

		public void Start()
		{
			Engine.Track(this, Abort);
			new Thread(Run) { IsBackground = true, Name = "web " + url }.Start();
		}

		public void Abort()
		{
			aborted = true;
			var w = web;
			if (w != null) try { w.Abort(); } catch (Exception) { }
			Engine.Untrack(this);
		}

		public static bool IsLocal(string url)
		{
			return url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) || (!url.Contains("://") && Path.IsPathRooted(url));
		}

		void Run()
		{
			try
			{
				if (IsLocal(url)) ReadFile();
				else ReadHttp();
				if (!aborted) onEnd(null, false);
			}
			catch (Exception e)
			{
				if (!aborted) onEnd(NetworkError(e), true);
			}
			finally
			{
				Engine.Untrack(this);
			}
		}

		void ReadFile()
		{
			// A file URL's path keeps one leading slash however many the caller joined ("file:////x" is /x).
			string path = url.Contains("://") ? "/" + Uri.UnescapeDataString(url.Substring(url.IndexOf("://") + 3)).TrimStart('/') : url;
			if (!File.Exists(path)) throw new WebException("Cannot connect to destination host", WebExceptionStatus.ConnectFailure);
			using (var stream = File.OpenRead(path))
			{
				onResponse(200, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "Content-Length", stream.Length.ToString() } });
				Pump(stream);
			}
		}

		void ReadHttp()
		{
			var request = (HttpWebRequest)WebRequest.Create(url);
			web = request;
			request.Method = method;
			if (request.RequestUri.IsLoopback) request.Proxy = null;
			if (timeout > 0) request.Timeout = request.ReadWriteTimeout = timeout * 1000;
			foreach (var h in headers) SetHeader(request, h.Key, h.Value);
			if (aborted) return;
			if (body != null)
			{
				if (contentType != null) request.ContentType = contentType;
				request.ContentLength = body.Length;
				using (var upload = request.GetRequestStream()) upload.Write(body, 0, body.Length);
			}
			HttpWebResponse response;
			try { response = (HttpWebResponse)request.GetResponse(); }
			catch (WebException e)
			{
				response = e.Response as HttpWebResponse;
				if (response == null) throw;
			}
			using (response)
			{
				var found = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (string key in response.Headers.AllKeys) found[key] = response.Headers[key];
				onResponse((long)response.StatusCode, found);
				using (var stream = response.GetResponseStream()) Pump(stream);
			}
		}

		void Pump(Stream stream)
		{
			var buffer = new byte[64 * 1024];
			int n;
			while (!aborted && (n = stream.Read(buffer, 0, buffer.Length)) > 0)
			{
				var block = new byte[n];
				Buffer.BlockCopy(buffer, 0, block, 0, n);
				onData(block, n);
			}
		}

		// HttpWebRequest takes its restricted headers through properties.
		static void SetHeader(HttpWebRequest request, string name, string value)
		{
			switch (name.ToLowerInvariant())
			{
				case "range":
					string[] ends = value.Substring(value.IndexOf('=') + 1).Split('-');
					if (ends[1].Trim().Length == 0) request.AddRange(long.Parse(ends[0]));
					else request.AddRange(long.Parse(ends[0]), long.Parse(ends[1]));
					break;
				case "connection":
				case "proxy-connection":
					request.KeepAlive = value.IndexOf("close", StringComparison.OrdinalIgnoreCase) < 0;
					break;
				case "content-type": request.ContentType = value; break;
				case "user-agent": request.UserAgent = value; break;
				case "accept": request.Accept = value; break;
				default: request.Headers[name] = value; break;
			}
		}

		// Unity's texts for a transfer that got no answer.
		static string NetworkError(Exception e)
		{
			var we = e as WebException;
			if (we == null) return e.Message;
			switch (we.Status)
			{
				case WebExceptionStatus.Timeout: return "Request timeout";
				case WebExceptionStatus.NameResolutionFailure: return "Cannot resolve destination host";
				case WebExceptionStatus.RequestCanceled: return "Request aborted";
				default: return "Cannot connect to destination host";
			}
		}
	}
}
