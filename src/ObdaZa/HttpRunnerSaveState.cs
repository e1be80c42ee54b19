/*
 * Writes a finished response to the task's savepath and then decides what comes next. It moves to
 * the finish state when the whole file is written or saving failed, and back to downloading when
 * another byte range is needed.
 */
using System;
using UnityEngine;

namespace ObdaZa
{
    public class HttpRunnerSaveState : FSMStateBase
    {
        public HttpDownTaskRunner target;


        public HttpRunnerSaveState()
        {
            stateID = (int)DownloaderStateID.save;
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

        /// <summary>
        /// Called by saveFile when writing ends; e is null on success.
        /// </summary>
        private  void saveFinish(Exception e)
        {
            Range range = target.request.GetRange();
            Debug.Log("range.LastBytePos = " + range.LastBytePos);
            Debug.Log("range.ContentLength = " + range.ContentLength);

            target.request.downloadHandler.Dispose();
            if (e != null)
            {
                Debug.LogError(e);
                target.task.successful = false;
                target.ChangeState(DownloaderTranID.downfinish);
                return;
            }
            // Last chunk test: with ContentLength 4000, a reply covering bytes 3000-3999 ends the
            // file, while 0-999 sets rangeStartindex to 1000 and downloads again.
            if (range.LastBytePos == range.ContentLength - 1)
            {
                target.task.successful = true;
                target.ChangeState(DownloaderTranID.downfinish);
            }
            else
            {
                target.task.rangeStartindex = range.LastBytePos + 1;
                target.ChangeState(DownloaderTranID.download);
            }
        
        }

        public override void DoEnter()
        {
            // A Content-Range is read only for ranged tasks, and for them saveFile gets the total
            // length from that header rather than the chunk length.
            Range range = target.task.isSupportRange ? target.request.GetRange() : null;
            if (range != null)
            {
                Debug.Log("range.LastBytePos = " + range.LastBytePos);
                Debug.Log("range.ContentLength = " + range.ContentLength);

                target.saveFile(target.request.downloadHandler.data, range.ContentLength, target.task.savepath, saveFinish);
            }
            else
            {
                // Without range support, or on a 200 reply to a range request, the body is the whole file.
                Action<Exception> onSaved =delegate(Exception e)
                {
                    if (e != null)
                    {
                        Debug.LogError(e);
                    }
                    // Success follows only from whether saving threw, since the whole body is the
                    // complete file.
                    target.task.successful = e == null;
                    target.ChangeState(DownloaderTranID.downfinish);
                };
                target.saveFile(target.request.downloadHandler.data, target.request.downloadHandler.data.Length, target.task.savepath, onSaved);
            }
        }


    }
}
