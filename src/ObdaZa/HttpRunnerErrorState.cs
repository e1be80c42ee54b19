/*
 * Error state of an HTTP runner. It aborts the request and retries through the download transition
 * while the task's autoresettime allows. Otherwise it reports the failed task in a
 * Msg_Down_Single_Error message, and the runner is not moved out of this state here.
 */
using UnityEngine;

namespace ObdaZa
{
    public class HttpRunnerErrorState : FSMStateBase
    {

        public HttpDownTaskRunner target;



        public HttpRunnerErrorState()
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
        }

        public override void DoEnter()
        {
            target.request.Abort();

            // Each retry uses one count, so with autoresettime 2 a task is tried twice more before
            // the error is reported.
            if (target.task.autoresettime > 0)
            {
                target.ChangeState(DownloaderTranID.download);
                target.task.autoresettime--;
                return;
            }

            switch (target.task.errorid)
            {
                case DownloaderErrorID.reserror:
                    {
                        string s = TipString.errors.HTTP_RES_ERROR;
                        break;
                    }
                case DownloaderErrorID.httperror:
                    {
                        string s = TipString.errors.HTTP_ERROR;
                        break;
                    }
                case DownloaderErrorID.timeout:
                    {
                        string s = TipString.errors.HTTP_TIMEOUT;
                        break;
                    }

                case DownloaderErrorID.rangeerror:
                    {
                        string s = TipString.errors.HTTP_RANGE_ERROR;
                        break;
                    }

                default:
                    break;
            }

           


            // The message carries the task itself, so listeners can read its errorid.
            var objectMessage = new ObjectMessage((ushort)DownloadMSG.Msg_Down_Single_Error, target.task);

            DownloadManager.Instance.SendMsg(objectMessage);
        }
    }
}
