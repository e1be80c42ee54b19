/*
 * Implements the init, finish, pause and stop states of a StreamDataHttpRunner's state machine.
 * Each state acts on its runner through target, which finish and pause copy from the state being
 * left, in CopyStateData. Stop hands straight on to finish. Finish either moves the runner on to
 * the chained next task or unregisters it from DownloadManager. Pause aborts the runner's request,
 * and init does nothing on its own.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace ObdaZa
{
    public class StreamDataHttpRunnerInitState : FSMStateBase
    {
        public StreamDataHttpRunner target;
        public StreamDataHttpRunnerInitState()
            : base()
        {
            stateID = (UInt16)DownloadStateID.DownInit;
        }

        public override void Act()
        {
        }

        public override void CopyStateData(FSMStateBase state)
        {
        }

        public override void Reason()
        {
        }



        public override void DoEnter()
        {
        }
        public override void DoBeforeLeaving()
        {

        }
    }

    public class StreamDataHttpRunnerFinishState : FSMStateBase
    {
        public StreamDataHttpRunner target;

        private bool isfinish = false;


        public  StreamDataHttpRunnerFinishState()
            : base()
        {
            stateID = (UInt16)DownloadStateID.DownFninsh;
        }

        public override void Act()
        {
        }

        public override void Reason()
        {
        }

        /// <summary>
        /// Only an active or stop predecessor supplies target. From any other state, target keeps
        /// whatever value it already had, and DoEnter below reads it.
        /// </summary>
        public override void CopyStateData(FSMStateBase state)
        {
            switch (state.ID)
            {
                case (UInt16)DownloadStateID.DownActive:
                    target = (state as StreamDataHttpRunnerActiveState).target;
                    break;
                case (UInt16)DownloadStateID.DownStop:
                    target = (state as StreamDataHttpRunnerStopState).target;
                    break;
            }
        }

        /// <summary>
        /// The single-finish message carrying the finished task is built first. It is sent in every
        /// branch except a failed task with no next.
        /// </summary>
        public override void DoEnter()
        {
            StreamDataTask task = target.task;
            ObjectMessage msg = new ObjectMessage((ushort)DownloadMSG.Msg_Down_Single_Finish, task);
            if (task.successful)
            {
                if (task.next != null)
                {
                    target.task = task.next as StreamDataTask;
                    task.next.runnerid = target.id;
                    Singleton<DownloadManager>.Instance.SendMsg(msg);
                    target.ChangeState(DownloaderTranID.download);
                }
                else
                {
                    Singleton<DownloadManager>.Instance.SendMsg(msg);
                    Singleton<DownloadManager>.Instance.UnRegisterDownloader(target.id);
                }
            }
            else
            {
                // A failed task with a successor is handled exactly like a successful one. The
                // failure shows only through the finish message and the task's successful flag,
                // and the runner goes on downloading.
                if (task.next != null)
                {
                    target.task = task.next as StreamDataTask;
                    task.next.runnerid = target.id;
                    Singleton<DownloadManager>.Instance.SendMsg(msg);
                    target.ChangeState(DownloaderTranID.download);
                }
                else
                {
                    // With nothing left to run, a failed chain sends a StringMessage keyed by
                    // CreatorID instead of the finish message, and then the runner is released.
                    Singleton<DownloadManager>.Instance.SendMsg(new StringMessage(18049, task.CreatorID));
                    Singleton<DownloadManager>.Instance.UnRegisterDownloader(target.id);
                }
            }
        }
    }

    public class StreamDataHttpRunnerPauseState : FSMStateBase
    {
        public StreamDataHttpRunner target;

        public  StreamDataHttpRunnerPauseState()
            : base()
        {
            stateID = (UInt16)DownloadStateID.DownPause;
        }

        public override void Act()
        {
        }

        public override void Reason()
        {
        }

        public override void CopyStateData(FSMStateBase state)
        {
            switch (state.ID)
            {
                case (UInt16)DownloadStateID.DownActive:
                    target = (state as StreamDataHttpRunnerActiveState).target;
                    break;
            }
        }

        public override void DoEnter()
        {
            // Aborting the runner's request stops the transfer. Target must already be set, and
            // CopyStateData sets it only when leaving the active state.
            target.request.Abort();
        }
    }

    public class StreamDataHttpRunnerStopState : FSMStateBase
    {
        public StreamDataHttpRunner target;

        public StreamDataHttpRunnerStopState()
            : base()
        {
            stateID = (UInt16)DownloadStateID.DownStop;
        }

        public override void Act()
        {
        }

        public override void Reason()
        {
        }

        public override void CopyStateData(FSMStateBase state)
        {
        }

        public override void DoEnter()
        {
            // Stop never lingers: it switches at once to finish, whose CopyStateData accepts a
            // stop state as its source.
            target.ChangeState(DownloaderTranID.downfinish);
        }
    }
}
