/*
 * Handles hotfix-channel messages with this manager's own listeners and forwards every other
 * message to MessageCenter. Errors are first posted as message 12014 carrying the exception, then
 * passed to the base handler.
 */
using UnityEngine;

namespace ObdaZa
{
    public class HotfixManager : MsgManagerBase<HotfixManager>
    {
        public void SendMsg(MessageBase msg)
        {
            if (msg.getMessageID() == MessageID.HotfixMsg)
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
            SendMsg(new ObjectMessage(12014, me));
            return base.HandleError(me);
        }
    }
}
