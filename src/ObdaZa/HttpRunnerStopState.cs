/*
 * Stop state of an HTTP runner. Leaving the active state aborts its request, and entry passes
 * straight to the finish state, which reports success or failure from the task's current
 * successful flag.
 */
using UnityEngine;

namespace ObdaZa
{
    public class HttpRunnerStopState : FSMStateBase
    {
        public HttpDownTaskRunner target;

        public HttpRunnerStopState()
        {
            stateID = (int)DownloaderStateID.stop;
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
                case (ushort)DownloaderStateID.active:
                    target.request.Abort();
                    break;
                default:
                    break;
            }
        }

        public override void DoEnter()
        {
            target.ChangeState(DownloaderTranID.downfinish);
        }

    }
}
