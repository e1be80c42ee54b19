/*
 * End state of an HTTP runner's task. It reports the result and then either moves the runner on to
 * the next chained task or unregisters it from DownloadManager.
 */
using UnityEngine;

namespace ObdaZa
{
    public class HttpRunnerFinishState : FSMStateBase
    {
        public HttpDownTaskRunner target;


        public HttpRunnerFinishState()
        {
            stateID = (int)DownloaderStateID.finish;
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
            target.request = null;
            HttpDownTask task=target.task;

            ObjectMessage msg;

            if (task.successful)
            {
                msg = new ObjectMessage((ushort) DownloadMSG.Msg_Down_Single_Finish, target.task);

                Debug.Log("successful");

                // A chained task reuses this runner: the task takes the runner's id, the finish
                // message for the old task is sent, and then the download transition starts the
                // new one.
                if (task.next != null)
                {
                    target.task = null;
                    target.request = null;

                    target.task = task.next as HttpDownTask;
                    task.next.runnerid = target.id;
                    DownloadManager.Instance.SendMsg(msg);

                    target.ChangeState(DownloaderTranID.download);

                }
                else
                {
                    Debug.Log("UnRegisterDownloader");
                    DownloadManager.Instance.SendMsg(msg);
                    DownloadManager.Instance.UnRegisterDownloader(target.id);
                }
            }
            else
            {
                // A failed task is reported by its CreatorID, and the runner is unregistered
                // without looking at any chained task.
                DownloadManager.Instance.SendMsg(new StringMessage((ushort) DownloadMSG.Msg_Down_Error_Self,task.CreatorID));
                DownloadManager.Instance.UnRegisterDownloader(target.id);
            }
        }
    }
}
