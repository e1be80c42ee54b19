// Stand-in for UnityEngine.Networking.UnityWebRequest: a real HTTP (or file://) request on its own
// thread. Its answer reaches the main thread as Unity's does, at the start of a frame: the status and
// headers, then each block of data to the download handler, then the end (CompleteContent, isDone and
// the operation's completion). Abort ends it at once with "Request aborted"; nothing more arrives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
		internal void Done() { Finish(); }
		internal void Progress(float p) { progress = p; }
	}

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";

		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Dictionary<string, string> responseHeaders;
		WebTransfer transfer;
		UnityWebRequestAsyncOperation operation;
		long contentLength = -1;

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
			: this(url, method)
		{
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public string method { get; set; }
		/// <summary>Seconds before the request fails with "Request timeout"; 0 waits for ever.</summary>
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public bool isNetworkError { get; private set; }
		public ulong downloadedBytes { get; private set; }
		public float downloadProgress
		{
			get { return isDone ? 1f : contentLength > 0 ? (float)downloadedBytes / contentLength : 0f; }
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
		}

		/// <summary>A form POST (application/x-www-form-urlencoded).</summary>
		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
		{
			string form = string.Join("&", formFields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")).ToArray());
			var upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(form)) { contentType = "application/x-www-form-urlencoded" };
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
		}

		/// <summary>
		/// Accepts any name at any time in this stub, unlike Unity, which throws for a null or
		/// empty name or once the request has been sent.
		/// </summary>
		public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }

		public string GetRequestHeader(string name)
		{
			string value;
			return requestHeaders.TryGetValue(name, out value) ? value : null;
		}

		public string GetResponseHeader(string name)
		{
			string value;
			return responseHeaders != null && responseHeaders.TryGetValue(name, out value) ? value : null;
		}

		public Dictionary<string, string> GetResponseHeaders()
		{
			return responseHeaders == null ? null : new Dictionary<string, string>(responseHeaders);
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// A second call returns the first operation in this stub, unlike Unity, which throws
			// InvalidOperationException for a request that has already been sent.
			if (operation != null) return operation;
			operation = new UnityWebRequestAsyncOperation { webRequest = this };
			var t = new WebTransfer { url = url, method = method, timeout = timeout };
			foreach (var h in requestHeaders) t.headers[h.Key] = h.Value;
			if (uploadHandler != null)
			{
				t.body = uploadHandler.data;
				t.contentType = uploadHandler.contentType;
			}
			t.onResponse = (code, headers) => Engine.Post(() =>
			{
				if (t.Aborted) return;
				responseCode = code;
				responseHeaders = headers;
				string length;
				if (headers.TryGetValue("Content-Length", out length)) long.TryParse(length, out contentLength);
				if (downloadHandler != null && contentLength >= 0) downloadHandler.ContentLength((int)contentLength);
			});
			t.onData = (data, n) => Engine.Post(() =>
			{
				if (t.Aborted) return;
				downloadedBytes += (ulong)n;
				operation.Progress(downloadProgress);
				if (downloadHandler != null && !downloadHandler.Data(data, n)) Abort();
			});
			t.onEnd = (failure, network) => Engine.Post(() =>
			{
				if (t.Aborted) return;
				isNetworkError = network;
				error = failure ?? (responseCode >= 400 ? "HTTP/1.1 " + responseCode + " " + Reason(responseCode) : null);
				End();
			});
			transfer = t;
			t.Start();
			return operation;
		}

		// The handler hears of every end but an abort, so a failed transfer is seen too.
		void End()
		{
			isDone = true;
			if (downloadHandler != null) downloadHandler.Complete();
			operation.Done();
		}

		public void Abort()
		{
			if (transfer == null || isDone) return;
			transfer.Abort();
			isNetworkError = true;
			error = "Request aborted";
			isDone = true;
			operation.Done();
		}

		public void Dispose()
		{
			Abort();
			if (downloadHandler != null) downloadHandler.Dispose();
		}

		static string Reason(long code)
		{
			string text = ((System.Net.HttpStatusCode)code).ToString();
			var words = new StringBuilder();
			foreach (char c in text) words.Append(char.IsUpper(c) && words.Length > 0 ? " " + c : c.ToString());
			return words.ToString();
		}
	}
}
