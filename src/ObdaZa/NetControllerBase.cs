/*
 * Lets a component subscribe to network message ids through NetManager and records them in msgids
 * so OnDestroy can unregister them. It reports a fixed priority of 600 and passes error handling
 * and node lookups through to NetManager.
 */
using System.Linq;
using UnityEngine;

namespace ObdaZa
{
    public class NetControllerBase : MonobehaviorListener
    {
        public ushort[] msgids;
        void Start()
        {
        }

        void Update()
        {
        }
        #region 通信注册

        public void RegisterSelf(IMessageListener listener, params ushort[] msgids)
        {
            // msgids must already be non-null here; Union keeps one copy of each id.
            this.msgids = this.msgids.Union(msgids).ToArray();
            NetManager.Instance.RegisterMessage(listener, msgids);
        }
        public void UnRegisterSelf(IMessageListener listener, params ushort[] msgids)
        {
            this.msgids = this.msgids.Except(msgids).ToArray();
            NetManager.Instance.UnRegisterMessage(listener, msgids);
        }
        public void SendMsg(MessageBase msg)
        {
            NetManager.Instance.SendMsg(msg);
        }
        public virtual void HandleError(MessageException e)
        {
            NetManager.Instance.HandleError(e);
        }

        public MessageNodeBase GetSelfNode(ushort msgid)
        {
            // Looks up the node that NetManager holds for this component under the given id.
            return NetManager.Instance.GetMessageNode(msgid, this);
        }

        public override int MessagePriority()
        {
            // This value is fixed for every subclass unless a subclass overrides it again.
            return 600;
        }

        #endregion



        void OnDestroy()
        {
            // A null check is needed because msgids stays null if RegisterSelf was never called.
            if (msgids != null)
            {
                UnRegisterSelf(this, msgids);
            }
        }
    }

}
