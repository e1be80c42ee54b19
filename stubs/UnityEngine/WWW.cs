// Stand-in for UnityEngine.WWW: fetches a file:// or http(s):// URL in the background; a coroutine
// that yields it resumes once it is done (a later frame), with the bytes or an error; isDone turns
// true as soon as the fetch ends, so code may also wait for it in a loop.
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
			// "file://" and an absolute path, with as many slashes as the caller joined ("file:////x" is /x).
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(url.Substring(7)).TrimStart('/');
				return File.ReadAllBytes(Path.DirectorySeparatorChar == '/' ? "/" + path : path);
			}
			var uri = new Uri(url);
			if (uri.IsFile) return File.ReadAllBytes(uri.LocalPath);
			if (uri.Scheme != "http" && uri.Scheme != "https") throw new NotSupportedException("Unsupported URL: " + url);
			using (var client = new WebClient()) return client.DownloadData(uri);
		}

		public string url { get; private set; }
		/// <summary>True once the fetch has ended, which code polling it in a loop waits for.</summary>
		public bool isDone { get { return fetch.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>As in Unity, a coroutine that yields the request resumes on a later frame, never the one it was made in.</summary>
		public override bool keepWaiting { get { return !isDone || Time.frameCount <= startFrame; } }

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
		/// <summary>A new texture holding the fetched PNG or JPEG.</summary>
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				LoadImageIntoTexture(t);
				return t;
			}
		}
		public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }
		/// <summary>The fetched bytes as an asset bundle (see AssetBundle.cs); null when they are not one.</summary>
		public AssetBundle assetBundle { get { return AssetBundle.LoadFromMemory(bytes); } }

		public void Dispose() { }
	}
}
