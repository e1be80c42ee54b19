/*
 * Downloads an HttpDownTask over HTTP (in Range chunks when the file is large, resuming from a
 * partial file) through the HttpRunner states: init, active, save, finish, pause, stop, error. When a
 * task is done it goes on to the next task of its chain.
 */
namespace ObdaZa
{
	public class HttpDownTaskRunner : DownTaskRunner
	{
		public HttpDownTask task;

		public HttpDownTaskRunner (HttpDownTask task)
		{
			id = new IdWorker ().nextId ();
			this.task = task;
			HttpRunnerInitState init = new HttpRunnerInitState { target = this };
			HttpRunnerActiveState active = new HttpRunnerActiveState { target = this };
			HttpRunnerSaveState save = new HttpRunnerSaveState { target = this };
			HttpRunnerFinishState finish = new HttpRunnerFinishState { target = this };
			HttpRunnerPauseState pause = new HttpRunnerPauseState { target = this };
			HttpRunnerStopState stop = new HttpRunnerStopState { target = this };
			HttpRunnerErrorState error = new HttpRunnerErrorState { target = this };
			TaskRunnerFactory.AddDownTransitions (init, active, save, finish, pause, stop, error);
			RegisterState (init, active, save, finish, pause, stop, error);
		}
	}
}
