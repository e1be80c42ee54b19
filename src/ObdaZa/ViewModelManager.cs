/*
 * The bus manager for the MessageID.ViewModelMsg range (nothing registers into it yet; MessageCenter initialises it).
 * Ids of other ranges are handed to MessageCenter; a failed delivery is reported as 12016.
 */
using UnityEngine;

namespace ObdaZa
{
	public class ViewModelManager : MsgManagerBase<ViewModelManager>
	{
		public void SendMsg (MessageBase msg)
		{
			if (msg.getMessageID () == MessageID.ViewModelMsg) {
				HandleMessage (msg);
			} else {
				MessageCenter.Instance.SendMsg (msg);
			}
		}

		public override bool HandleError (MessageException me)
		{
			SendMsg (new ObjectMessage (12016, me));
			return base.HandleError (me);
		}
	}
}
