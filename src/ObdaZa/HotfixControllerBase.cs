/*
 * Gives a component a set of message ids it listens for through HotfixManager, plus a string-keyed
 * object store that belongs to this instance. RegisterSelf and UnRegisterSelf keep the local
 * msgids array in step with the registrations they pass to the manager. OnDestroy uses that array
 * to drop whatever is still registered when the component goes away.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace ObdaZa
{
    public class HotfixControllerBase : MonobehaviorListener
    {
        public ushort[] msgids;
        public void RegisterSelf(IMessageListener listener, params ushort[] msgids)
        {
            // msgids must already be non-null here, since Union is called on it; Union also drops
            // duplicates, so {1,2} joined with {2,3} becomes {1,2,3}.
            this.msgids = this.msgids.Union(msgids).ToArray();
            HotfixManager.Instance.RegisterMessage(listener, msgids);
        }
        public void UnRegisterSelf(IMessageListener listener, params ushort[] msgids)
        {
            // Except removes the given ids and also collapses any repeated ids left in the array.
            this.msgids = this.msgids.Except(msgids).ToArray();
            HotfixManager.Instance.UnRegisterMessage(listener, msgids);
        }
        public void SendMsg(MessageBase msg)
        {
            HotfixManager.Instance.SendMsg(msg);
        }
        Dictionary<string, object> GlobalDatas = new Dictionary<string, object>();
        public void SetData(string id, object value)
        {
            // Overwrites an existing id instead of calling Add, which would throw on a duplicate
            // key.
            if (GlobalDatas.ContainsKey(id))
            {
                GlobalDatas[id] = value;
            }
            else
            {
                GlobalDatas.Add(id, value);
            }
        }

        public object GetData(string id)
        {
            if (GlobalDatas.ContainsKey(id))
            {
                return GlobalDatas[id];
            }
            else
            {
                // A missing id is logged and gives null, so callers cannot tell it apart from a
                // stored null.
                Debug.LogWarning("GlobalDatas not have this id   " + id);
                return null;
            }
        }

        public void ReleseData(string id)
        {
            if (GlobalDatas.ContainsKey(id))
            {
                GlobalDatas[id] = null;
                GlobalDatas.Remove(id);
            }
            else
            {
                Debug.LogWarning("GlobalDatas not have this id   " + id);
            }
        }

        /// <summary>
        /// This method is virtual, so an override should call the base version to keep the
        /// unregistration.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if(msgids != null)
            {
                UnRegisterSelf(this, msgids);
            }
        }
    }
}
