using System;
using UnityEngine;
using UnityEngine.Networking;

namespace ObdaZa
{
    public class WWWDownRunnerInitState : FSMStateBase
    {
        public WWWDownTaskRunner target;
        public WWWDownRunnerInitState()
            : base()
        {
            stateID = (UInt16)DownloadStateID.DownInit;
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
    public class WWWDownRunnerActiveState : FSMStateBase
    {
        public WWWDownTaskRunner target;

        /// <summary>
        /// Time of the last observed progress change. Together with beforeProgress, it drives the
        /// stall timeout in checkTimeout.
        /// </summary>
        private float beforeTime = 0f;

        private float beforeProgress = 0f;

        public WWWDownRunnerActiveState()
            : base()
        {
            stateID = (UInt16)DownloadStateID.DownActive;
        }

        public override void Act()
        {
        }

        public override void CopyStateData(FSMStateBase state)
        {
        }

        /// <summary>
        /// Polled while active; all completion, error and timeout detection starts here.
        /// </summary>
        public override void Reason()
        {
            onProgress();

        }



        /// <summary>
        /// Any WWW left from an earlier attempt is disposed before a new one is made, so a retry
        /// restarts the download from scratch. Resetting the timer and progress keeps the old
        /// attempt's stall time from counting.
        /// </summary>
        public override void DoEnter()
        {
            UnityEngine.Debug.Log("target.task.url = " + target.task.url);
            beforeTime = Time.time;
            beforeProgress = 0f;
            if (target.www != null)
            {
                target.www.Dispose();
            }
            target.www = new WWW(target.task.url);
        }
        private void onDownloadFinish()
        {
            if (!checkError(target.www))
            {
                target.ChangeState(DownloaderTranID.save);
            }
        }

        /// <summary>
        /// 检测下载出错
        /// </summary>
        /// <param name="www"></param>
        /// <returns></returns>
        private bool checkError(UnityEngine.WWW www)
        {
            // Returns true on any failure, and by then the runner has already switched to the
            // error state, so the caller only has to skip the save.
            bool result = false;

            if (!String.IsNullOrEmpty(www.error))
            {

                UnityEngine.Debug.Log("!finish errormsg" + www.error);
                result = true;
            }


            if (target.task.size != 0 && target.task.size != target.www.bytes.Length)
            {
                UnityEngine.Debug.Log("!finish target.task.size" + target.task.url);
                UnityEngine.Debug.Log("!finish target.task.size" + target.task.size);
                UnityEngine.Debug.Log("!finish target.www.bytes.Length" + target.www.bytes.Length);
                result = true;
            }

            if (result)
            {
                OnError(DownloaderErrorID.httperror);
            }
            return result;
        }

        private void OnError(DownloaderErrorID id)
        {
            // The reason is stored on the task first, and the error state later sends this same
            // task in its Msg_Down_Single_Error message.
            target.task.errorid = id;
            target.ChangeState(DownloaderTranID.error);
        }

        private void onProgress()
        {
            target.task.progress = target.www.progress;

            if (target.www.isDone)
            {
                onDownloadFinish();
                UnityEngine.Debug.Log(target.task.resid + "ISDONE");
            }
            if (checkTimeout())
            {
                UnityEngine.Debug.Log("Timeout");
            }
        }

        private bool checkTimeout()
        {
            float now = Time.time;
            // Stall timeout: the clock restarts whenever progress changes, so an error fires only
            // after TIME_OUT seconds with no progress. beforeTime is reset after firing, so the
            // next timeout needs another full period.
            if (now - beforeTime > WebConfig.TIME_OUT)
            {
                OnError(DownloaderErrorID.timeout);
                beforeTime = now;
                return true;
            }
            else if (target.task.progress != beforeProgress)
            {
                beforeTime = now;
                beforeProgress = target.task.progress;
            }
            return false;
        }



        public override void DoBeforeLeaving()
        {

        }
    }

    public class WWWDownRunnerFinishState : FSMStateBase
    {
        public WWWDownTaskRunner target;




        public WWWDownRunnerFinishState()
            : base()
        {
            stateID = (UInt16)DownloadStateID.DownFninsh;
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
            WWWDownTask task = target.task;
            // A successful task sends a single-finish message and continues with next if present.
            // A failed task sends an error-self message keyed by CreatorID and releases the runner
            // without running the chain.
            if (task.successful)
            {
                ObjectMessage msg = new ObjectMessage((ushort)DownloadMSG.Msg_Down_Single_Finish, target.task);
                Debug.Log("successful");
                if (task.next != null)
                {
                    // The runner is reused for the chained task; the as-cast yields null if next
                    // is not a WWWDownTask. The download transition is then taken for the new
                    // task.
                    target.task = task.next as WWWDownTask;
                    task.next.runnerid = target.id;
                    Singleton<DownloadManager>.Instance.SendMsg(msg);
                    target.ChangeState(DownloaderTranID.download);
                }
                else
                {
                    Debug.Log("UnRegisterDownloader");
                    Singleton<DownloadManager>.Instance.SendMsg(msg);
                    Singleton<DownloadManager>.Instance.UnRegisterDownloader(target.id);
                }
            }
            else
            {
                Singleton<DownloadManager>.Instance.SendMsg(new StringMessage((ushort)DownloadMSG.Msg_Down_Error_Self, task.CreatorID));
                Singleton<DownloadManager>.Instance.UnRegisterDownloader(target.id);

            }
        }
    }

    public class WWWDownRunnerPauseState : FSMStateBase
    {
        public WWWDownTaskRunner target;

        public WWWDownRunnerPauseState()
            : base()
        {
            stateID = (UInt16)DownloadStateID.DownPause;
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
                case (UInt16)DownloadStateID.DownActive:
                    target = (state as WWWDownRunnerActiveState).target;
                    break;
            }
        }

        public override void DoEnter()
        {
            // Pausing disposes the WWW and clears the reference, so no downloaded bytes stay in
            // the runner.
            if (target.www != null)
            {
                target.www.Dispose();
                target.www = null;
            }
        }
    }

    public class WWWDownRunnerSaveState : FSMStateBase
    {
        public WWWDownTaskRunner target;

        public WWWDownRunnerSaveState()
            : base()
        {
            stateID = (UInt16)DownloadStateID.DownSave;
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
            WWW www = target.www;
            // The save completes through this callback. Successful is true only when no exception
            // was reported, and finish is entered only after the save ends.
            Action<System.Exception> callback = (System.Exception e) =>
            {
                target.task.successful = e == null;
                target.ChangeState(DownloaderTranID.downfinish);
            };
            target.saveFile(www.bytes, www.bytes.Length, target.task.savepath, callback);
        }
    }

    public class WWWDownRunnerStopState : FSMStateBase
    {
        public WWWDownTaskRunner target;

        public WWWDownRunnerStopState()
            : base()
        {
            stateID = (UInt16)DownloadStateID.DownStop;
        }

        public override void Act()
        {
        }

        public override void Reason()
        {
        }

        public override void CopyStateData(FSMStateBase state)
        {
            // When leaving the active state, stop takes its target and disposes the running WWW
            // before DoEnter moves on to finish. From any other state, target is left unchanged.
            switch (state.ID)
            {
                case (UInt16)DownloadStateID.DownActive:
                    target = (state as WWWDownRunnerActiveState).target;
                    if (target.www != null)
                    {
                        target.www.Dispose();
                        target.www = null;
                    }
                    break;
            }
        }

        public override void DoEnter()
        {
            // This path does not set successful, so a stopped task reaches finish's failure branch
            // unless it was already marked successful.
            target.ChangeState(DownloaderTranID.downfinish);
        }
    }

    /// <summary>
    /// 下载暂时无响应的时候调用下载
    /// </summary>
    public class WWWDownRunnerErrorState : FSMStateBase
    {
        public WWWDownTaskRunner target;

        public WWWDownRunnerErrorState()
            : base()
        {
            stateID = (UInt16)DownloadStateID.DownError;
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
                case (UInt16)DownloadStateID.DownActive:
                    target = (state as WWWDownRunnerActiveState).target;
                    break;
            }
        }

        public override void DoEnter()
        {
            // autoresettime counts the remaining retries and is decremented after each one.
            // Example: a value of 2 gives two fresh downloads; a third error sends
            // Msg_Down_Single_Error with the task and leaves the runner here without unregistering
            // it.
            if (target.task.autoresettime > 0)
            {
                if (target.www != null)
                {
                    target.www.Dispose();
                    target.www = null;
                }
                target.ChangeState(DownloaderTranID.download);
                target.task.autoresettime--;
            }
            else
            {
                ObjectMessage msg = new ObjectMessage((ushort)DownloadMSG.Msg_Down_Single_Error, target.task);
                Singleton<DownloadManager>.Instance.SendMsg(msg);
            }
        }
    }
}
