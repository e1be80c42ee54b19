/*
 * Unpacks a DecompressTask's archive into its folder through ZIPManager, then goes on to the next task
 * of its chain; each unpacked task goes to ResourceTaskCtrl (RESOURCETASK_CTRL_LOADED), which hands
 * it to ResModifyOrderCtrl. A failed unpack leaves the task unsuccessful and tells
 * SubAppDataController (18093, the order's CreatorID). start unpacks, stop and destory end the runner
 * (an unpack under way still ends, unheard).
 */
using UnityEngine;

namespace ObdaZa
{
	public class DecompressTaskRunner : ResTaskRunner
	{
		public DecompressTask task;
		bool ended;

		public DecompressTaskRunner (DecompressTask task)
		{
			id = new IdWorker ().nextId ();
			this.task = task;
			WaitState wait = new WaitState (this);
			UnpackState unpack = new UnpackState (this);
			EndState end = new EndState (this);
			wait.AddTransition (ResHandlerTranID.start, DownloaderStateID.active);
			wait.AddTransition (ResHandlerTranID.stop, DownloaderStateID.stop);
			wait.AddTransition (ResHandlerTranID.destory, DownloaderStateID.stop);
			unpack.AddTransition (ResHandlerTranID.stop, DownloaderStateID.stop);
			unpack.AddTransition (ResHandlerTranID.destory, DownloaderStateID.stop);
			RegisterState (wait, unpack, end);
		}

		void Unpack ()
		{
			DecompressTask current = task;
			ZIPManager.Instance.Decompress (current.ziptype, current.inpath, current.outpath, current.inpath, code => Unpacked (current, code), current.isAsync, current.once);
		}

		void Unpacked (DecompressTask done, int code)
		{
			if (ended || done != task) {
				return;
			}
			done.successful = code == 1;
			if (!done.successful) {
				Debug.LogWarning ("unpack " + done.inpath + " failed: " + code);
				ResourceManager.Instance.SendMsg (new StringMessage (18093, done.CreatorID));
			}
			DecompressTask next = done.next as DecompressTask;
			if (next != null) {
				task = next;
				next.runnerid = id;
			}
			ResourceManager.Instance.SendMsg (new ObjectMessage (MessageDef.RESOURCETASK_CTRL_LOADED, done));
			if (next != null) {
				Unpack ();
			} else {
				ChangeState (ResHandlerTranID.stop);
			}
		}

		class WaitState : FSMStateBase
		{
			public WaitState (DecompressTaskRunner target)
			{
				stateID = (ushort)DownloaderStateID.init;
			}

			public override void Reason ()
			{
			}

			public override void Act ()
			{
			}
		}

		class UnpackState : FSMStateBase
		{
			readonly DecompressTaskRunner target;

			public UnpackState (DecompressTaskRunner target)
			{
				this.target = target;
				stateID = (ushort)DownloaderStateID.active;
			}

			public override void DoEnter ()
			{
				target.Unpack ();
			}

			public override void Reason ()
			{
			}

			public override void Act ()
			{
			}
		}

		class EndState : FSMStateBase
		{
			readonly DecompressTaskRunner target;

			public EndState (DecompressTaskRunner target)
			{
				this.target = target;
				stateID = (ushort)DownloaderStateID.stop;
			}

			public override void DoEnter ()
			{
				target.ended = true;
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
