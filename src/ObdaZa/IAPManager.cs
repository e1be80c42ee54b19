/*
 * Handles IAP-channel messages with this manager's listeners and hands every other message to
 * MessageCenter. Errors are reported to MessageCenter first, then to the base handler.
 */
using UnityEngine;
namespace ObdaZa
{
    public class IAPManager : MsgManagerBase<IAPManager>
    {
        public void SendMsg(MessageBase msg)
        {
            if (msg.getMessageID() == MessageID.IAPMsg)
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
            MessageCenter.Instance.HandleError(me);
            return base.HandleError(me);
        }
    }
}
