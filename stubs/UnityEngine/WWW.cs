// Stand-in for UnityEngine.WWW: fetches a file:// or http(s):// URL in the background; a coroutine
// that yields it resumes once it is done (a later frame), with the bytes or an error.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly Task<byte[]> fetch;
		readonly int startFrame = Time.frameCount;

		public WWW(string url)
		{
			this.url = url;
			fetch = Task.Run(() => Fetch(url));
		}

		static byte[] Fetch(string url)
		{
			var uri = new Uri(url);
			if (uri.IsFile) return File.ReadAllBytes(uri.LocalPath);
			if (uri.Scheme != "http" && uri.Scheme != "https") throw new NotSupportedException("Unsupported URL: " + url);
			using (var client = new WebClient()) return client.DownloadData(uri);
		}

		public string url { get; private set; }
		/// <summary>As in Unity, never within the frame the request was made in.</summary>
		public bool isDone { get { return fetch.IsCompleted && Time.frameCount > startFrame; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>Null until done, then null on success or the failure's message.</summary>
		public string error
		{
			get
			{
				if (!isDone || !fetch.IsFaulted) return null;
				Exception e = fetch.Exception.GetBaseException();
				return e.Message;
			}
		}
		public byte[] bytes { get { return isDone && !fetch.IsFaulted ? fetch.Result : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public void Dispose() { }
	}
}
