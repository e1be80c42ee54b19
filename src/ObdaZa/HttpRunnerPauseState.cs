/*
 * Pause state of an HTTP runner: entering it aborts the request in flight and leaves the task's
 * saved range offset unchanged.
 */
using UnityEngine;

namespace ObdaZa
{
    public class HttpRunnerPauseState : FSMStateBase
    {
        public HttpDownTaskRunner target;

        public HttpRunnerPauseState()
        {
            stateID = (int)DownloaderStateID.pause;
        }

        public override void Act()
        {
        }

        public override void Reason()
        {
        }

        public override void DoEnter()
        {
            target.request.Abort();
        }


        }
}
