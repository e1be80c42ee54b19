/*
 * Downloads a WWWDownTask (a file that is not on an http(s) address) with WWW through the
 * WWWDownRunner states, then goes on to the next task of its chain.
 */
using UnityEngine;

namespace ObdaZa
{
	public class WWWDownTaskRunner : DownTaskRunner
	{
		public WWWDownTask task;
		public WWW www;

		public WWWDownTaskRunner (WWWDownTask task)
		{
			id = new IdWorker ().nextId ();
			this.task = task;
			WWWDownRunnerInitState init = new WWWDownRunnerInitState { target = this };
			WWWDownRunnerActiveState active = new WWWDownRunnerActiveState { target = this };
			WWWDownRunnerSaveState save = new WWWDownRunnerSaveState { target = this };
			WWWDownRunnerFinishState finish = new WWWDownRunnerFinishState { target = this };
			WWWDownRunnerPauseState pause = new WWWDownRunnerPauseState { target = this };
			WWWDownRunnerStopState stop = new WWWDownRunnerStopState { target = this };
			WWWDownRunnerErrorState error = new WWWDownRunnerErrorState { target = this };
			TaskRunnerFactory.AddDownTransitions (init, active, save, finish, pause, stop, error);
			RegisterState (init, active, save, finish, pause, stop, error);
		}
	}
}
