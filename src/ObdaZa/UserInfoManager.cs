/*
 * The bus manager for the MessageID.UserMsg range (the user ids UserInfoController handles, 24001-24009).
 * Ids of other ranges are handed to MessageCenter; a failed delivery is reported as 12008.
 */
using UnityEngine;

namespace ObdaZa
{
	public class UserInfoManager : MsgManagerBase<UserInfoManager>
	{
		public void SendMsg (MessageBase msg)
		{
			if (msg.getMessageID () == MessageID.UserMsg) {
				HandleMessage (msg);
			} else {
				MessageCenter.Instance.SendMsg (msg);
			}
		}

		public override bool HandleError (MessageException me)
		{
			SendMsg (new ObjectMessage (12008, me));
			return base.HandleError (me);
		}
	}
}
