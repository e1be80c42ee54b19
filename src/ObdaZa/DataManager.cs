/*
 * Holds a string-keyed table of shared values and routes messages. Data messages are handled by
 * this manager and all others go on to MessageCenter. Values are added with RegisterData, replaced
 * or removed with UpdateData, and read with GetData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObdaZa
{
    public class DataManager : MsgManagerBase<DataManager>
    {
        Dictionary<string, object> LinkPathPairs = new Dictionary<string, object>();
 
        public void SendMsg(MessageBase msg)
        {
            if (msg.getMessageID() == MessageID.DataMsg)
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
            // Announces the error as a data message before the base handling runs, so listeners
            // hear of it whatever the base returns.
            SendMsg(new ObjectMessage((ushort)DataMSG.Msg_Data_Error,me));
            return base.HandleError(me);
        }

        public void RegisterData(string id, object data)
        {
            if (LinkPathPairs.ContainsKey(id))
            {
                Debug.LogError("DataBase id "+id+"has register");
                return;
            }
            LinkPathPairs[id] = data;

        }

        public void UnRegisterData(string id)
        {
            if (LinkPathPairs.ContainsKey(id))
            {
                LinkPathPairs[id] = null;
                LinkPathPairs.Remove(id);
            }
        }

        /// <summary>
        /// Returns null for an unknown id, so callers cannot tell it apart from a value registered
        /// as null.
        /// </summary>
        public object GetData(string id)
        {
            if (LinkPathPairs.ContainsKey(id))
            {
                return LinkPathPairs[id];

            }
            return null;
        }

        public void UpdateData(string id, object data)
        {
            if (LinkPathPairs.ContainsKey(id))
            {
                // A null update is treated as a removal; an id that was never registered is only
                // logged and is not added.
                if (data != null)
                {
                    LinkPathPairs[id] = data;
                }
                else
                {
                    UnRegisterData(id);
                }
            }else
            Debug.Log("data is not register");
        }

    }
}
