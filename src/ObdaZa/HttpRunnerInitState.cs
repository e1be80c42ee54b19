/*
 * Initial state of an HTTP runner; it only sets its state id and does nothing on entry, update or
 * leaving.
 */
using UnityEngine;

namespace ObdaZa
{
    public class HttpRunnerInitState : FSMStateBase
    {
        public HttpDownTaskRunner target;


        public HttpRunnerInitState()
        {
            stateID = (int)DownloaderStateID.init;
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
}
