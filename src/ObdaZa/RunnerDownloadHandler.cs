/*
 * The download runners' handler: keeps the bytes of one request in memory, reports each block
 * (bytes so far, the length announced) to OnProgress and the end of the request to
 * OnDownloadCallBack.
 */
using System;
using System.IO;
using UnityEngine.Networking;

namespace ObdaZa
{
	public class RunnerDownloadHandler : DownloadHandlerScript
	{
		public Action OnDownloadCallBack;
		public Action<float, int> OnProgress;

		MemoryStream received = new MemoryStream ();
		int contentLength;

		protected override void ReceiveContentLength (int length)
		{
			contentLength = length;
		}

		protected override bool ReceiveData (byte[] data, int dataLength)
		{
			if (received == null) {
				return false;
			}
			received.Write (data, 0, dataLength);
			if (OnProgress != null) {
				OnProgress (received.Length, contentLength);
			}
			return true;
		}

		protected override void CompleteContent ()
		{
			if (OnDownloadCallBack != null) {
				OnDownloadCallBack ();
			}
		}

		protected override byte[] GetData ()
		{
			return received == null ? null : received.ToArray ();
		}

		public override void Dispose ()
		{
			received = null;
		}
	}
}
