/*
 * Owns the resource task runners keyed by id and can send them all destory in one call. Resource
 * messages are handled here and other messages are passed to MessageCenter, and errors are first
 * broadcast as Msg_Res_Error. delAllGroupRes wipes the cache folder.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ObdaZa
{

    public class ResourceManager : MsgManagerBase<ResourceManager>
    {
        private Dictionary<long, ResTaskRunner> runnners = new Dictionary<long, ResTaskRunner>();

        public void SendMsg(MessageBase msg)
        {
            if (msg.getMessageID() == MessageID.ResourceMsg)
            {
                HandleMessage(msg);
            }
            else
            {
                MessageCenter.Instance.SendMsg(msg);
            }
        }

        public override bool HandleError(MessageException me)
        {
            SendMsg(new ObjectMessage((ushort) ResourceMSG.Msg_Res_Error, me));
            return base.HandleError(me);
        }

        public void RegisterRunner(long id, ResTaskRunner runner)
        {
            if (runner != null)
            {
                // Null runners and duplicate ids only log an error, so an existing runner is never
                // replaced.
                if (!runnners.ContainsKey(id))
                {
                    runnners.Add(id, runner);


                }
                else
                {
                    Debug.LogError("The ResTaskRunner has been registed");
                }
            }
            else
            {
                Debug.LogError("The Downloader is null");
            }
        }

        public void UnRegisterRunner(long id)
        {
            if (runnners.ContainsKey(id))
            {
                runnners.Remove(id);

            }
            else
            {
                Debug.LogError("The ResTaskRunner has been unregisted");
            }

        }

        public void DestoryAllRunner()
        {
            // Keys are copied first so that runners which unregister during the destory transition
            // do not change the collection being iterated.
            List<long> keys = new List<long>(runnners.Keys);

            for (ushort i = 0; i < keys.Count; i++)
            {
                long key = keys[i];
                runnners[key].ChangeState((byte)ResHandlerTranID.destory);
                
            }

        }


        /// <summary>
        /// Returns null after logging when the id is not registered, so callers must allow for
        /// null.
        /// </summary>
        public ResTaskRunner GetRunner(long id)
        {
            if (runnners.ContainsKey(id))
            {
                return runnners[id];
            }

            Debug.LogError("The ResTaskRunner has been unregisted");

            return null;
        }

        // Ticks the load runners every frame, as DownloadManager ticks the downloaders.
        public override void Update()
        {
            // Iterates over a copy, so a runner may unregister itself inside its own Update.
            foreach (ResTaskRunner runner in new List<ResTaskRunner>(runnners.Values))
            {
                runner.Update();
            }
        }

        public void delAllGroupRes()
        {
            if (Directory.Exists(Config.CACHE_PATH))
            {
                // Recursive delete: everything under Config.CACHE_PATH is removed, and nothing
                // happens if the folder is missing.
                Directory.Delete(Config.CACHE_PATH, true);

            }

        }
       


    }
}
