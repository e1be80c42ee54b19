// Stand-in for UnityEngine.Networking's download and upload handlers: DownloadHandler with the
// callbacks a script handler overrides (ReceiveContentLength, ReceiveData, CompleteContent),
// DownloadHandlerScript for the app's own handlers, DownloadHandlerBuffer keeping the bytes in memory,
// and UploadHandlerRaw holding a request body.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		public bool isDone { get; private set; }
		public byte[] data { get { return GetData(); } }
		public string text { get { return GetText(); } }

		protected virtual byte[] GetData() { return null; }
		/// <summary>
		/// Always decodes as UTF-8 in this stub, unlike Unity, which uses the charset named in the
		/// Content-Type header when there is one.
		/// </summary>
		protected virtual string GetText()
		{
			byte[] bytes = GetData();
			return bytes == null ? null : Encoding.UTF8.GetString(bytes);
		}
		protected virtual bool ReceiveData(byte[] data, int dataLength) { return true; }
		protected virtual void ReceiveContentLength(int contentLength) { }
		protected virtual void CompleteContent() { }
		public virtual void Dispose() { }

		internal void ContentLength(int length) { ReceiveContentLength(length); }
		internal bool Data(byte[] bytes, int length) { return ReceiveData(bytes, length); }
		internal void Complete()
		{
			isDone = true;
			CompleteContent();
		}
	}

	public class DownloadHandlerScript : DownloadHandler
	{
		public DownloadHandlerScript() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
		MemoryStream buffer = new MemoryStream();

		protected override byte[] GetData() { return buffer == null ? null : buffer.ToArray(); }
		protected override bool ReceiveData(byte[] data, int dataLength)
		{
			buffer.Write(data, 0, dataLength);
			return true;
		}
		public override void Dispose() { buffer = null; }
	}

	public class UploadHandler : IDisposable
	{
		internal byte[] payload;
		public byte[] data { get { return payload; } }
		public string contentType { get; set; }
		public void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { payload = data; }
	}
}
