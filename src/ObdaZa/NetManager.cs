/*
 * Handles network-channel messages with this manager's listeners and forwards every other message
 * to MessageCenter. Errors are first sent as message 12013 carrying the exception, then passed to
 * the base handler.
 */
using UnityEngine;

namespace ObdaZa
{
    public class NetManager : MsgManagerBase<NetManager>
    {
        public void SendMsg(MessageBase msg)
        {
            if (msg.getMessageID() == MessageID.NetMsg)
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
            SendMsg(new ObjectMessage(12013, me));
            return base.HandleError(me);
        }
    }
}
