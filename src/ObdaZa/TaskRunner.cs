/*
 * Runs one task through its own state machine: the managers keep runners by id, tick them every
 * frame and move them with transition ids.
 */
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
		public void ChangeState (DownloaderTranID tranID)
		{
			ChangeState ((byte)tranID);
		}
	}

	public class ResTaskRunner : TaskRunner
	{
	}
}
