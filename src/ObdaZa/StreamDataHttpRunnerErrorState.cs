/*
 * Error state of the in-memory data runner. It retries while autoresettime allows. After that, it
 * accepts loadCookies data as a success when cookies are enabled and loading works, and stops the
 * runner otherwise.
 */
using UnityEngine;

namespace ObdaZa
{
    public class StreamDataHttpRunnerErrorState : FSMStateBase
    {
        public StreamDataHttpRunner target;
        public StreamDataHttpRunnerErrorState()
        {
            stateID = (int)DownloaderStateID.error;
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

                case ((int)DownloaderStateID.active):
                    // Takes the runner from the active state it came from, so the target follows
                    // whichever runner failed.
                    target = (state as StreamDataHttpRunnerActiveState).target;
                    break;

                default:
                    break;
            }
        }

        public override void DoEnter()
        {
            if (target.task.autoresettime > 0)
            {
                // The old request is dropped before retrying, and each retry uses one count.
                target.request = null;
                target.ChangeState(DownloaderTranID.download);
                target.task.autoresettime--;
                return;
            }

            if (target.task.IsCookiesEnabled)
            {
                target.loadCookies(delegate (bool loaded)
                {
                    if (loaded)
                    {
                        // Data loaded earlier stands in for the failed download.
                        target.task.successful = true;
                        target.ChangeState(DownloaderTranID.downfinish);
                    }

                    else
                    {
                        target.ChangeState(DownloaderTranID.stop);
                    }
                });
            }
            else
            {
                target.ChangeState(DownloaderTranID.stop);
            }
        }
    }
}
