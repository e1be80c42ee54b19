/*
 * Gets a StreamDataTask's data over HTTP into memory through the StreamDataHttpRunner states. With
 * cookies enabled the data is also kept in a cache file (Config.RESCACHE_PATH/streamdata/creator/name)
 * that stands in for it when the network is down or the download fails.
 */
using System;
using System.IO;

namespace ObdaZa
{
	public class StreamDataHttpRunner : DownTaskRunner
	{
		public StreamDataTask task;

		public StreamDataHttpRunner (StreamDataTask task)
		{
			id = new IdWorker ().nextId ();
			this.task = task;
			StreamDataHttpRunnerInitState init = new StreamDataHttpRunnerInitState { target = this };
			StreamDataHttpRunnerActiveState active = new StreamDataHttpRunnerActiveState { target = this };
			StreamDataHttpRunnerFinishState finish = new StreamDataHttpRunnerFinishState { target = this };
			StreamDataHttpRunnerPauseState pause = new StreamDataHttpRunnerPauseState { target = this };
			StreamDataHttpRunnerStopState stop = new StreamDataHttpRunnerStopState { target = this };
			StreamDataHttpRunnerErrorState error = new StreamDataHttpRunnerErrorState { target = this };
			TaskRunnerFactory.AddDownTransitions (init, active, null, finish, pause, stop, error);
			RegisterState (init, active, finish, pause, stop, error);
		}

		public static string CookiePath (StreamDataTask task)
		{
			return Config.RESCACHE_PATH + "streamdata/" + task.CreatorID + "/" + task.resinfoname;
		}

		/// <summary>
		/// Reads the task's cached data into task.data; loaded tells whether there was any.
		/// </summary>
		public void loadCookies (Action<bool> loaded)
		{
			string path = CookiePath (task);
			if (File.Exists (path)) {
				task.data = File.ReadAllBytes (path);
				loaded (true);
			} else {
				loaded (false);
			}
		}
	}
}
