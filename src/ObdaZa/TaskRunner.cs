/*
 * Runs one task through its own state machine: the managers keep runners by id, tick them every
 * frame and move them with transition ids. A download runner fetches over UnityWebRequest, writes
 * what it got to disk and reports to the download manager.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace ObdaZa
{
	public class TaskRunner
	{
		public long id;
		protected FSMSystem fsm = new FSMSystem ();

		public void ChangeState (byte tranID)
		{
			fsm.PerformTransition (tranID);
		}

		public void RegisterState (params FSMStateBase[] states)
		{
			fsm.AddState (states);
		}

		public virtual void Update ()
		{
			if (fsm.CurrentState != null) {
				fsm.CurrentState.Reason ();
				fsm.CurrentState.Act ();
			}
		}
	}

	public class DownTaskRunner : TaskRunner
	{
		public UnityWebRequest request;

		public void ChangeState (DownloaderTranID tranID)
		{
			ChangeState ((byte)tranID);
		}

		/// <summary>
		/// Gets a whole file: onProgress hears the share done and the file's length, onFinish the end
		/// (the request's error or responseCode tell how it went). Only the runner's current request
		/// is heard: one it has dropped or replaced is ignored.
		/// </summary>
		public void quickGetHttpRes (string url, Action<float, int> onProgress, Action onFinish)
		{
			UnityWebRequest req = new UnityWebRequest (url, UnityWebRequest.kHttpVerbGET);
			req.timeout = (int)WebConfig.TIME_OUT;
			RunnerDownloadHandler handler = new RunnerDownloadHandler ();
			handler.OnProgress = (downloaded, length) => {
				if (request == req) {
					onProgress (length > 0 ? downloaded / length : 0f, length);
				}
			};
			handler.OnDownloadCallBack = () => {
				if (request == req) {
					onFinish ();
				}
			};
			req.downloadHandler = handler;
			request = req;
			req.SendWebRequest ();
		}

		/// <summary>
		/// Writes downloaded bytes to path, a file of length bytes in all: bytes that are the whole file
		/// replace it, a part (a Range chunk) goes on the end of what is there. done hears the failure,
		/// or null.
		/// </summary>
		public void saveFile (byte[] bytes, int length, string path, Action<Exception> done)
		{
			Exception failure = null;
			try {
				Directory.CreateDirectory (Path.GetDirectoryName (path));
				using (FileStream fs = new FileStream (path, bytes.Length >= length ? FileMode.Create : FileMode.Append, FileAccess.Write)) {
					fs.Write (bytes, 0, bytes.Length);
				}
			} catch (Exception e) {
				Debug.LogError ("save " + path + " failed: " + e.Message);
				failure = e;
			}
			done (failure);
		}

		public void SendMsg (MessageBase msg)
		{
			DownloadManager.Instance.SendMsg (msg);
		}
	}

	public class ResTaskRunner : TaskRunner
	{
		public void ChangeState (ResHandlerTranID tranID)
		{
			ChangeState ((byte)tranID);
		}
	}
}
