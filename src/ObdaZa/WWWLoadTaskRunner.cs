/*
 * Loads a WWWLoadTask's file or URL with WWW into the task's data, then goes on to the next task of
 * its chain; each loaded task goes to ResourceTaskCtrl (RESOURCETASK_CTRL_LOADED). A failed load
 * hands on no data, which the infos read as empty. start loads, pause drops the load until the next
 * start, stop and destory end the runner.
 */
using UnityEngine;

namespace ObdaZa
{
	/// <summary>
	/// Loads a chain of WWWLoadTasks one after another with WWW on three states (waiting, loading,
	/// ended), whose ids are the DownloaderStateID values init, active and stop. The loading state
	/// polls the WWW on each Update, stores the result on the task, moves the runner on to the next
	/// task and reports the finished one; after the last task it ends and unregisters the runner.
	/// </summary>
	public class WWWLoadTaskRunner : ResTaskRunner
	{
		public WWWLoadTask task;
		public WWW www;

		public WWWLoadTaskRunner (WWWLoadTask task)
		{
			id = new IdWorker ().nextId ();
			this.task = task;
			WaitState wait = new WaitState (this);
			LoadState load = new LoadState (this);
			EndState end = new EndState (this);
			wait.AddTransition (ResHandlerTranID.start, DownloaderStateID.active);
			wait.AddTransition (ResHandlerTranID.stop, DownloaderStateID.stop);
			wait.AddTransition (ResHandlerTranID.destory, DownloaderStateID.stop);
			// Pausing goes back to the wait state, whose DoEnter drops the WWW, so the next start
			// loads the current task again from the beginning.
			load.AddTransition (ResHandlerTranID.pause, DownloaderStateID.init);
			load.AddTransition (ResHandlerTranID.stop, DownloaderStateID.stop);
			load.AddTransition (ResHandlerTranID.destory, DownloaderStateID.stop);
			RegisterState (wait, load, end);
		}

		void Drop ()
		{
			if (www != null) {
				www.Dispose ();
				www = null;
			}
		}

		class WaitState : FSMStateBase
		{
			readonly WWWLoadTaskRunner target;

			public WaitState (WWWLoadTaskRunner target)
			{
				this.target = target;
				stateID = (ushort)DownloaderStateID.init;
			}

			public override void DoEnter ()
			{
				target.Drop ();
			}

			public override void Reason ()
			{
			}

			public override void Act ()
			{
			}
		}

		class LoadState : FSMStateBase
		{
			readonly WWWLoadTaskRunner target;

			public LoadState (WWWLoadTaskRunner target)
			{
				this.target = target;
				stateID = (ushort)DownloaderStateID.active;
			}

			public override void DoEnter ()
			{
				target.www = new WWW (target.task.path);
			}

			public override void Reason ()
			{
				WWW www = target.www;
				WWWLoadTask task = target.task;
				if (www == null) {
					return;
				}
				// onupdate hears every tick, the finishing one included, before the done check.
				if (task.onupdate != null) {
					task.onupdate (www, task.tag);
				}
				if (!www.isDone) {
					return;
				}
				task.successful = string.IsNullOrEmpty (www.error);
				task.data = task.successful ? www.bytes : null;
				if (!task.successful) {
					Debug.LogWarning ("load " + task.path + " failed: " + www.error);
				}
				if (task.onfinish != null) {
					task.onfinish (www, task.tag);
				}
				target.Drop ();
				// The runner takes the next task before the message is sent, but the message
				// carries the finished task; a next task that is not a WWWLoadTask ends the chain
				// here.
				WWWLoadTask next = task.next as WWWLoadTask;
				if (next != null) {
					target.task = next;
					next.runnerid = target.id;
				}
				ResourceManager.Instance.SendMsg (new ObjectMessage (MessageDef.RESOURCETASK_CTRL_LOADED, task));
				if (next != null) {
					// Calling DoEnter directly starts the next load in the same state, without a
					// transition.
					DoEnter ();
				} else {
					target.ChangeState (ResHandlerTranID.stop);
				}
			}

			public override void Act ()
			{
			}
		}

		class EndState : FSMStateBase
		{
			readonly WWWLoadTaskRunner target;

			public EndState (WWWLoadTaskRunner target)
			{
				this.target = target;
				stateID = (ushort)DownloaderStateID.stop;
			}

			/// <summary>
			/// Entering the end state drops any load in progress and removes the runner from
			/// ResourceManager.
			/// </summary>
			public override void DoEnter ()
			{
				target.Drop ();
				ResourceManager.Instance.UnRegisterRunner (target.id);
			}

			public override void Reason ()
			{
			}

			public override void Act ()
			{
			}
		}
	}
}
