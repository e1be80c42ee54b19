// Stand-in for UnityEngine.WWW: fetches a URL (HTTP, file:// or a rooted path) on its own thread into
// memory. isDone, progress and error can be read from any thread while it runs (a loop may wait on
// isDone); a coroutine can yield it and resumes on a later frame. The body comes as bytes, text, a
// texture or an AssetBundle.
using System;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly WebTransfer transfer;
		readonly MemoryStream received = new MemoryStream();
		volatile bool done;
		volatile string failure;
		long length = -1;
		readonly int startFrame = Time.frameCount;

		public WWW(string url)
		{
			this.url = url;
			transfer = new WebTransfer { url = url };
			transfer.onResponse = (code, headers) =>
			{
				string value;
				if (headers.TryGetValue("Content-Length", out value)) long.TryParse(value, out length);
				if (code >= 400) failure = code + " " + ((System.Net.HttpStatusCode)code);
			};
			transfer.onData = (data, n) => { lock (received) received.Write(data, 0, n); };
			transfer.onEnd = (error, network) =>
			{
				if (error != null) failure = error;
				done = true;
				// The engine stays busy until the next frame starts, when scripts polling isDone see the end.
				Engine.Post(() => { });
			};
			transfer.Start();
		}

		public string url { get; private set; }
		/// <summary>True once the transfer has ended, which code waiting for it in a loop on the main thread
		/// (where no frame passes) relies on.</summary>
		public bool isDone { get { return done; } }
		/// <summary>As in Unity, a coroutine that yields the request resumes on a later frame, never the one it was made in.</summary>
		public override bool keepWaiting { get { return !done || Time.frameCount <= startFrame; } }
		public string error { get { return isDone ? failure : null; } }

		public float progress
		{
			get
			{
				if (isDone) return 1f;
				lock (received) return length > 0 ? (float)received.Length / length : 0f;
			}
		}

		public byte[] bytes
		{
			get { lock (received) return isDone ? received.ToArray() : new byte[0]; }
		}

		public string text
		{
			get
			{
				byte[] b = bytes;
				string s = Encoding.UTF8.GetString(b);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2);
				LoadImageIntoTexture(tex);
				return tex;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			tex.LoadImage(bytes);
		}

		public AssetBundle assetBundle
		{
			get { return isDone && failure == null ? AssetBundle.LoadFromMemory(bytes) : null; }
		}

		public void Dispose()
		{
			if (!done) transfer.Abort();
		}
	}
}
