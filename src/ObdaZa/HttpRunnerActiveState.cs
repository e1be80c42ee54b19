/*
 * Downloading state of an HTTP runner. On entry it either fetches the whole resource in one
 * request or, when the task supports ranges, requests one bounded byte range at a time. Each
 * finished request is checked for HTTP and range errors and then handed to the save state. After a
 * chunk is saved the runner returns here, and CopyStateData advances the range and requests the
 * next chunk. Any failure records an error id on the task and switches to the error state.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace ObdaZa
{
    public class HttpRunnerActiveState : FSMStateBase
    {
        public HttpDownTaskRunner target;

        /// <summary>
        /// Byte range of the request in flight; its FirstBytePos is also the offset that turns
        /// chunk progress into whole-file progress.
        /// </summary>
        Range nextrange;
        /// <summary>
        /// Set when CopyStateData has already sent the next range request, so the DoEnter that
        /// follows does not send another.
        /// </summary>
        bool resumebroken = false;

        public HttpRunnerActiveState()
        {
            stateID = (int)DownloaderStateID.active;
        }

        public override void Act()
        {
        }

        public override void CopyStateData(FSMStateBase state)
        {
            switch (state.ID)
            {
                // Coming back from save means the previous chunk is on disk, so the next range is
                // requested straight away.
                case (ushort)DownloaderStateID.save:
                    resumebroken = true;
                    nextrange.Next();
                    startNextRange(target.task.url);
                    break;
                default:
                    break;
            }

        }

        public override void Reason()
        {
        }

        public override void DoEnter()
        {
            // The flag is cleared here so that a later entry from another state starts a request
            // normally.
            if (resumebroken)
            {
                resumebroken = false;
                return;
            }
            if (target.task.isSupportRange)
            {
                // The first range starts at the task's saved offset, so a restart continues after
                // the last saved chunk; with rangeStartindex 0 it asks for bytes 0 to
                // STREAM_RES_MINSIZE.
                nextrange = new Range(target.task.rangeStartindex, target.task.rangeStartindex + WebConfig.STREAM_RES_MINSIZE);

                startNextRange(target.task.url);
            }
            else
            {
                target.quickGetHttpRes(target.task.url, onProgress, onDownloadFinish);
                
            }
        }
        /// <summary>
        /// Whole-file path: after the error checks, the body must match the known size unless that
        /// size is 0 (never learned) before it goes to save.
        /// </summary>
        void onDownloadFinish()
        {
            if (checkError(target.request))
            {
                return;
            }
            else
            {
                //通过下载显得大小应该与请求监测到的大小一致
                if(target.task.size==0 || target.task.size==target.request.downloadHandler.data.Length)
                {
                    Debug.Log(target.id+" downloadfinish");
                   

                }
                else
                {
                    Debug.Log(target.id+" downloadfinish\n But size error");
                    OnError(DownloaderErrorID.reserror);
                    return;

                }

                target.ChangeState(DownloaderTranID.save);
            }
        }

        /// <summary>
        /// Completion handler for ranged requests; unlike onDownloadFinish it does not compare
        /// sizes, because the save state works from the Content-Range instead.
        /// </summary>
        void DownloadCallback()
        {
            if (checkError(target.request))
            {
                return;
            }

            Debug.Log("req url = " + target.request.url);
            target.ChangeState(DownloaderTranID.save);
        }

        public void startNextRange(string url)
        {
            // Once the range start passes the known size, no request is sent and the state is left
            // as it is; while size is still 0, a start of 0 passes this check.
            if (nextrange.FirstBytePos > target.task.size)
            {
                Debug.Log("nextrange.FirstBytePos > target.task.size");
                return;
            }

            target.request = new UnityWebRequest(url, "GET");
            target.request.SetKeepAlive(true);
            target.request.timeout = 20;
            target.request.SetRangeHeader(nextrange.FirstBytePos, nextrange.LastBytePos);

            var handler = new RunnerDownloadHandler();
            handler.OnDownloadCallBack = DownloadCallback;
            handler.OnProgress = onProgress;

            target.request.downloadHandler = handler;
            target.request.SendWebRequest();
            
        }

    

        /// <summary>
        /// Checks run in order and the first failing one returns: transport error, then 404, then,
        /// for ranged tasks only, the range rules below.
        /// </summary>
        private bool checkError(UnityWebRequest req)
        {
            bool error = false;

            if (!string.IsNullOrEmpty(req.error))
            {
                error = true;
                OnError(DownloaderErrorID.httperror);
                return error;
            }
            //检查http状态码
            if (req.responseCode == 404)
            {
                Debug.LogWarning("Requested  not found");
                error = true;
                OnError(DownloaderErrorID.httperror);
                return error;
            }

            if (target.task.isSupportRange)
            {
                //检查http状态码
                if (req.responseCode == 416)
                {
                    // The server sent a '416 Requested Range Not Satisfiable' code, which is impossible to do with a 'Range' header,
                    // because we always send a bounded range. This shows the server's fault in handling Range headers.
                    Debug.LogWarning("Requested range not satisfiable");
                    error = true;

                    
                    OnError(DownloaderErrorID.rangeerror);

                }
                else if (req.responseCode == 200)
                {
                    // The server sent a 200, not a 206. We can't progressively download the file, but it can be downloaded as a whole.
                    Debug.LogWarning("Partial content doesn't supported by the server, content can be downloaded as a whole.");
                }
                else if (req.GetResponseHeader("accept-ranges") != null && req.GetResponseHeader("accept-ranges").Equals("none"))
                {
                    // The server must send 'accept-ranges : bytes', if supports the 'Range' header. If it doesn't sends or sends something else
                    // then the received content is useless for us. A warning is logged and the download is considered as an error.
                    Debug.LogWarning("Server doesn't supports the 'Range' header! The file  can't be downloaded in parts.");
                    error = true;

                    OnError(DownloaderErrorID.rangeerror);

                }
                else
                {
                    //检查下载的是否符合请求
                    Range range = req.GetRange();
                    if (range == null)
                    {
                        error = true;
                        Debug.Log("range is null");
                        // Range support is turned off before the error is raised, so a retry that
                        // re-enters DoEnter takes the whole-file path.
                        target.task.isSupportRange = false;
                        OnError(DownloaderErrorID.rangeerror);
                    }
                    else if (!range.IsValid)
                    {
                        error = true;
                        target.task.isSupportRange = false;
                        Debug.Log("range not Valid");
                        OnError(DownloaderErrorID.rangeerror);
                    }
                }
            }
            return error;
        }

        void OnError(DownloaderErrorID id)
        {
            // The error id is stored first because the error state reads it on entry.
            target.task.errorid = id;
            target.ChangeState(DownloaderTranID.error);
        }
        void onProgress(float downloaded, int downloadlength)
        {
            Debug.Log("downloadlength = " + downloadlength);
            Debug.Log("progress = " + downloaded);

            // When stream support is off, a known size that differs from the reported length is
            // treated as a resource error.
            if (!WebConfig.SUPPORT_STREAM_RES && target.task.size != 0 && downloadlength != target.task.size)
            {
                
                Debug.Log("task.resinfo.size = "+target.task.size);
                OnError(DownloaderErrorID.reserror);
                return;
            }

            // The first progress report fills in an unknown size from the reported length.
            if (target.task.size == 0)
            {
                target.task.size = downloadlength;
            }

            if (target.task.isSupportRange)
            {
                Debug.Log(nextrange.FirstBytePos);
                Debug.Log(nextrange.FirstBytePos+downloaded);
                // Whole-file progress for ranges: with FirstBytePos 1000, 500 bytes received and
                // size 4000, progress is (1000 + 500) / 4000 = 0.375.
                target.task.progress = (nextrange.FirstBytePos + downloaded) / target.task.size;
            }
            else
            {
                target.task.progress = target.request.downloadProgress;
            }


           

            // Errors are also checked on every progress report, so a bad status can end the
            // download before it completes.
            checkError(target.request);
        }

        public override void DoBeforeLeaving()
        {
        }
    }
}
