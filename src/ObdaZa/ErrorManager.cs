/*
 * The bus manager for the MessageID.ErrorMsg range: the other managers report failed deliveries
 * to it as ObjectMessage(12xxx, MessageException). Ids of other ranges go to MessageCenter.
 */
using UnityEngine;

namespace ObdaZa
{
	public class ErrorManager : MsgManagerBase<ErrorManager>
	{
		public void SendMsg (MessageBase msg)
		{
			if (msg.getMessageID () == MessageID.ErrorMsg) {
				HandleMessage (msg);
			} else {
				MessageCenter.Instance.SendMsg (msg);
			}
		}

		/// <summary>
		/// A failure while handling an error report is only logged: reporting it as another
		/// 12xxx message would bring it back here, without end if the listener keeps failing.
		/// </summary>
		public override bool HandleError (MessageException me)
		{
			Debug.LogError ("ErrorManager: " + me.Message);
			return base.HandleError (me);
		}
	}
}
