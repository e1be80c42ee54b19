/*
 * Makes the runner for the first task of a chain by its type, registers it with its manager
 * (downloads with DownloadManager, loads with ResourceManager) and gives every task of the chain
 * the runner's id and its number of automatic retries.
 */
using UnityEngine;

namespace ObdaZa
{
	public static class TaskRunnerFactory
	{
		/// <summary>
		/// How many times a failed download starts again by itself before its error is reported.
		/// </summary>
		public const ushort AUTO_RESET_TIMES = 3;

		public static TaskRunner Create (TaskBase task)
		{
			TaskRunner runner = null;
			switch (task.type) {
			case TaskType.HttpDownTask:
				runner = new HttpDownTaskRunner (task as HttpDownTask);
				break;
			case TaskType.WWWDownTask:
				runner = new WWWDownTaskRunner (task as WWWDownTask);
				break;
			case TaskType.StreamDataTask:
				runner = new StreamDataHttpRunner (task as StreamDataTask);
				break;
			case TaskType.WWWLoadTask:
				runner = new WWWLoadTaskRunner (task as WWWLoadTask);
				break;
			default:
				Debug.LogError ("No runner for a task of type " + task.type);
				return null;
			}
			for (TaskBase t = task; t != null; t = t.next) {
				t.runnerid = runner.id;
				ResTask rt = t as ResTask;
				if (rt != null && runner is DownTaskRunner) {
					rt.autoresettime = AUTO_RESET_TIMES;
				}
			}
			if (runner is DownTaskRunner) {
				DownloadManager.Instance.RegisterDownloader (runner.id, runner as DownTaskRunner);
			} else {
				ResourceManager.Instance.RegisterRunner (runner.id, runner as ResTaskRunner);
			}
			return runner;
		}

		/// <summary>
		/// The download runners' transitions: download starts or resumes, save keeps a chunk, downfinish
		/// ends the task (finish goes on to the next one), pause, stop and error as their names say.
		/// A runner without a save state (the stream runner) passes null.
		/// </summary>
		public static void AddDownTransitions (FSMStateBase init, FSMStateBase active, FSMStateBase save, FSMStateBase finish,
			FSMStateBase pause, FSMStateBase stop, FSMStateBase error)
		{
			init.AddTransition (DownloaderTranID.download, DownloaderStateID.active);
			init.AddTransition (DownloaderTranID.stop, DownloaderStateID.stop);
			active.AddTransition (DownloaderTranID.downfinish, DownloaderStateID.finish);
			active.AddTransition (DownloaderTranID.error, DownloaderStateID.error);
			active.AddTransition (DownloaderTranID.pause, DownloaderStateID.pause);
			active.AddTransition (DownloaderTranID.stop, DownloaderStateID.stop);
			if (save != null) {
				active.AddTransition (DownloaderTranID.save, DownloaderStateID.save);
				save.AddTransition (DownloaderTranID.download, DownloaderStateID.active);
				save.AddTransition (DownloaderTranID.downfinish, DownloaderStateID.finish);
				save.AddTransition (DownloaderTranID.error, DownloaderStateID.error);
				save.AddTransition (DownloaderTranID.stop, DownloaderStateID.stop);
			}
			error.AddTransition (DownloaderTranID.download, DownloaderStateID.active);
			error.AddTransition (DownloaderTranID.downfinish, DownloaderStateID.finish);
			error.AddTransition (DownloaderTranID.stop, DownloaderStateID.stop);
			pause.AddTransition (DownloaderTranID.download, DownloaderStateID.active);
			pause.AddTransition (DownloaderTranID.stop, DownloaderStateID.stop);
			stop.AddTransition (DownloaderTranID.downfinish, DownloaderStateID.finish);
			finish.AddTransition (DownloaderTranID.download, DownloaderStateID.active);
		}
	}
}
