/*
 * Downloading state of a runner that fetches data into memory. The whole response comes in one
 * request, is stored in task.data, and the task is marked successful. When cookies are enabled,
 * loadCookies may satisfy the task first, and a fresh download is also written to a per-creator
 * cache file before the finish transition. Transport errors and 404 send the runner to the error
 * state.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace ObdaZa
{
    public class StreamDataHttpRunnerActiveState : FSMStateBase
    {
        public StreamDataHttpRunner target;

        public StreamDataHttpRunnerActiveState()
        {
            stateID = (int)DownloaderStateID.active;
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

            if (target.task.IsCookiesEnabled)
            {

                target.loadCookies((loaded) =>
                {
                    if (loaded)
                    {
                        // With loaded data and no network, the task finishes as successful without
                        // a request; with network it announces Msg_Down_Single_Try and still
                        // fetches.
                        if (Config.getNetState() == NetState.NotReachable)
                        {
                            target.task.successful = true;
                            target.ChangeState(DownloaderTranID.downfinish);
                        }
                        else
                        {
                            target.SendMsg(new ObjectMessage((ushort)DownloadMSG.Msg_Down_Single_Try, target.task));
                            target.quickGetHttpRes(target.task.url, onProgress, onDownloadFinish);
                        }
                    }
                    else
                    {
                        // If nothing was loaded, the fetch goes ahead without the try message.
                        target.quickGetHttpRes(target.task.url, onProgress, onDownloadFinish);
                    }

                });
            }
            else
            {
                target.quickGetHttpRes(target.task.url, onProgress, onDownloadFinish);
            }
        }

        void onDownloadFinish()
        {
            if (checkError())
            {
                return;
            }
            // The response bytes are stored on the task before the finish transition.
            target.task.data= target.request.downloadHandler.data;
            target.task.successful = true;
            if (target.task.IsCookiesEnabled)
            {
                // The finish transition follows even if writing the cache file failed, and the
                // exception is ignored.
                Action<Exception> callback = delegate (Exception e)
                {
                    target.ChangeState(DownloaderTranID.downfinish);
                };

                // Cache path example: CreatorID 7 and resinfoname "a.json" give RESCACHE_PATH +
                // "streamdata/7/a.json".
                target.saveFile(target.task.data, target.task.data.Length, Config.RESCACHE_PATH + "streamdata/" + target.task.CreatorID+"/"+target.task.resinfoname, callback);

            }
            else
            {
                target.ChangeState(DownloaderTranID.downfinish);
            }
        }

        private bool checkError()
        {
            bool error = false;
            if (!string.IsNullOrEmpty(target.request.error))
            {
                error = true;
                OnError(DownloaderErrorID.httperror);
                return error;
            }

            //检查http状态码
            if (target.request.responseCode == 404)
            {
                Debug.LogWarning("Requested  not found");
                error = true;
                OnError(DownloaderErrorID.httperror);
                return error;
            }
            return error;
        }


        void OnError(DownloaderErrorID id)
        {
            target.task.errorid = id;
            target.ChangeState(DownloaderTranID.error);
        }
        void onProgress(float progress, int downloadlength)
        {
            // When stream support is off, a reported length that disagrees with a known size ends
            // the download as a resource error.
            if (!WebConfig.SUPPORT_STREAM_RES && target.task.size != 0 && downloadlength != target.task.size)
            {
                
                Debug.Log("downloadlength = "+ downloadlength);
                Debug.Log("task.resinfo.size = " + target.task.size);
                OnError(DownloaderErrorID.reserror);
                return;
            }
            target.task.progress = progress;
            // Only transport errors and 404 are checked, because this runner has no range rules.
            checkError();
        }

        public override void DoBeforeLeaving()
        {
        }
    }
}
