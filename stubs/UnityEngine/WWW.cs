// Stand-in for UnityEngine.WWW: it fetches its URL (file://, a local path, http) with WebClient when
// made, so it is done at once; a failed fetch leaves its bytes empty and logs the error.
using System;
using System.Net;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		public WWW(string url)
		{
			try
			{
				using (var client = new WebClient()) bytes = client.DownloadData(url);
			}
			catch (Exception e)
			{
				bytes = new byte[0];
				Debug.LogError("WWW " + url + ": " + e.Message);
			}
		}

		public byte[] bytes { get; private set; }
		public override bool keepWaiting { get { return false; } }
	}
}
