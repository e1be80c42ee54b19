/*
 * Base for components that drive downloads. It tracks its registered message ids the same way the
 * data controller does. Task calls become transitions of the runners that DownloadManager holds: a
 * task is first created through TaskRunnerFactory, then started, paused or stopped by looking up
 * its runnerid.
 */
using System.Linq;
using UnityEngine;

namespace ObdaZa
{
    public class DownloadCtrlBase : MonobehaviorListener
    {
        public ushort[] msgids;

        public void RegisterSelf(IMessageListener listener, params ushort[] msgids)
        {
            this.msgids = this.msgids.Union(msgids).ToArray();
            DownloadManager.Instance.RegisterMessage(listener, msgids);

        }

        public void UnRegisterSelf(IMessageListener listener, params ushort[] msgids)
        {
            this.msgids = this.msgids.Except(msgids).ToArray();
            DownloadManager.Instance.UnRegisterMessage(listener, msgids);

        }

        public void SendMsg(MessageBase msg)
        {
            DownloadManager.Instance.SendMsg(msg);

        }

         public void CreateTask(DownResTask task)
        {
            DownResTask t = task;

            // The i < 1 bound ends the walk after the first task, so only the head of a next chain
            // is handled here.
            for (int i = 0; t != null&&i < 1; i++)
            {
                TaskRunner runner = TaskRunnerFactory.Create(t);
                Debug.Log("create downloader" + runner.id);
               t = t.next as DownResTask;
            }
        }

        public void PauseTask(DownResTask task)
        {
            DownResTask t = task;

            for (int i = 0; t != null && i < 1; i++)
            {
                // GetDownloader logs and returns null for an unknown runnerid, and the
                // null-conditional call then skips the transition.
                DownloadManager.Instance.GetDownloader(t.runnerid)?.ChangeState(DownloaderTranID.pause);
                t = t.next as DownResTask;
            }
        }

        public void StartTask(DownResTask task)
        {
            DownResTask t = task;

            for (int i = 0; t != null && i < 1; i++)
            {
                DownTaskRunner runner=DownloadManager.Instance.GetDownloader(t.runnerid);

                Debug.Log("start downloader id" + t.CreatorID);

                runner?.ChangeState(DownloaderTranID.download);
                t = t.next as DownResTask;
            }
        }

        public void StopTask(DownResTask task)
        {

            DownResTask t = task;

            for (int i = 0; t != null && i < 1; i++)
            {
                DownloadManager.Instance.GetDownloader(t.runnerid)?.ChangeState(DownloaderTranID.stop);
                t = t.next as DownResTask;
            }
        }

        public void StopAll()
        {
            // Sends stop to every registered downloader, not only to those created for this
            // controller's tasks.
            DownloadManager.Instance.DestoryAllDownloaders();
        }

        /// <summary>
        /// Unregisters the remaining ids so the manager keeps no listener for a destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            if (msgids != null)
            {
                UnRegisterSelf(this, msgids);
            }
        }
    }
}
