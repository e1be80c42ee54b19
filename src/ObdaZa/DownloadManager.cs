/*
 * Owns the running HTTP downloaders, keyed by runner id, and ticks each one from its own Update.
 * Download messages are routed to its own handlers and any other message goes to MessageCenter.
 * Runners enter with RegisterDownloader and leave with UnRegisterDownloader, which the finish
 * state calls when a runner has no further task.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

namespace ObdaZa
{
    public class DownloadManager : MsgManagerBase<DownloadManager>
    {
        Dictionary<long, DownTaskRunner> downrunnners = new Dictionary<long, DownTaskRunner>();
        public void SendMsg(MessageBase msg)
        {
            if (msg.getMessageID() == MessageID.DownMsg)
            {
                HandleMessage(msg);
            }
            else
            {
                MessageCenter.Instance.SendMsg(msg);
            }

        }

        /// <summary>
        /// The error is first broadcast as a download message carrying the exception, then handled
        /// by the base manager.
        /// </summary>
        public override bool HandleError(MessageException me)
        {
            SendMsg(new ObjectMessage((ushort)DownloadMSG.Msg_Down_Error, me));
            return base.HandleError(me);
        }

        public void RegisterDownloader(long id, DownTaskRunner runner)
        {
            // Null runners and duplicate ids are logged and ignored, so the first runner
            // registered under an id stays.
            if (runner != null)
            {
                if (!downrunnners.ContainsKey(id))
                {
                    downrunnners.Add(id, runner);
                }
                else
                {
                    Debug.LogError("The Downloader has been registed");
                }
            }
            else
            {
                Debug.LogError("The Downloader is null");
            }
        }

        public void UnRegisterDownloader(long id)
        {
            if (downrunnners.ContainsKey(id))
            {
                downrunnners[id] = null;
                downrunnners.Remove(id);
            }
            else
            {
                Debug.LogError("The Downloader has been unregisted");
            }

        }

        IEnumerator _UnRegisterDownloadert(long id)
        {
            yield return new WaitForFixedUpdate();
        }


        public void DestoryAllDownloaders()
        {
            // The keys are copied so that a runner which unregisters itself while stopping does
            // not change the collection being looped over.
            List<long> keys = new List<long>(downrunnners.Keys);

            for (ushort i = 0; i < keys.Count; i++)
            {
                long key = keys[i];
                downrunnners[key].ChangeState(DownloaderTranID.stop);
            }

        }
        public DownTaskRunner GetDownloader(long id)
        {
            if (downrunnners.ContainsKey(id))
            {
                return downrunnners[id];
            }
            Debug.LogError("The Downloader has been unregisted");

            return null;
        }

        public override void Update()
        {
            if (downrunnners.Count > 0)
            {
                // Values are copied for the same reason, because a runner that finishes inside its
                // Update can remove itself from the dictionary.
                DownTaskRunner[] downers = downrunnners.Values.ToArray();
                for (int i = downers.Length - 1; i >= 0; i--)
                {
                    downers[i].Update();

                }
            }
        }

    }
}
