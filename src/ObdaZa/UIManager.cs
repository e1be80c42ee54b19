/*
 * The bus manager for the MessageID.UIMsg range (UI controllers and panels register into it).
 * Ids of other ranges are handed to MessageCenter; a failed delivery is reported as 12011.
 */
using UnityEngine;

namespace ObdaZa
{
	public class UIManager : MsgManagerBase<UIManager>
	{
		public void SendMsg (MessageBase msg)
		{
			if (msg.getMessageID () == MessageID.UIMsg) {
				HandleMessage (msg);
			} else {
				MessageCenter.Instance.SendMsg (msg);
			}
		}

		public override bool HandleError (MessageException me)
		{
			SendMsg (new ObjectMessage (12011, me));
			return base.HandleError (me);
		}
	}
}
