/*
 * Base for components that listen to data messages. It keeps the ids it registered in msgids and
 * forwards registration, sending and errors to DataManager. When the object is destroyed it
 * unregisters whatever ids remain.
 */
using System.Linq;
using UnityEngine;


namespace ObdaZa
{
    public class DataControllerBase : MonobehaviorListener
    {
        public ushort[] msgids;

        public void RegisterSelf(IMessageListener listener, params ushort[] msgids)
        {
            // Union keeps each id once, so registering an id twice still leaves a single entry to
            // unregister later.
            this.msgids = this.msgids.Union(msgids).ToArray();
            DataManager.Instance.RegisterMessage(listener,msgids);

        }

        public void UnRegisterSelf(IMessageListener listener , params ushort[] msgids)
        {
            this.msgids = this.msgids.Except(msgids).ToArray();
            DataManager.Instance.UnRegisterMessage(listener,msgids);

        }

        /************重写全局message转发方法，转发给Datamanager************/
        public void SendMsg(MessageBase msg)
        {
            DataManager.Instance.SendMsg(msg);

        }

        public MessageNodeBase GetSelfNode(ushort msgid)
        {
            return DataManager.Instance.GetMessageNode(msgid, this);
        }

        public virtual void HandleError(MessageException e)
        {
            DataManager.Instance.HandleError(e);
        }

        /// <summary>
        /// Runs on destroy so the manager drops this listener; ids already removed through
        /// UnRegisterSelf are not sent again.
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
