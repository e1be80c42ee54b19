/*
 * Routes scene messages. Those whose id is SceneMsg are handled here, and all others go to
 * MessageCenter. Errors are wrapped into message 12010 and sent through the same route before the
 * base handler's result is returned.
 */
using UnityEngine;

namespace ObdaZa
{
	/// <summary>
	///场景层的管理无法统一，控制器之间还是用消息中心模块进行数据传输
	/// </summary>
	public class ScenesManager : MsgManagerBase<ScenesManager>
	{
		/// <summary>
		/// Sends the message.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void SendMsg (MessageBase msg)
		{
			if (msg.getMessageID () == MessageID.SceneMsg) {
				HandleMessage (msg);			
			} else {
				MessageCenter.Instance.SendMsg (msg);
			}
		}

		public override bool HandleError (MessageException me)
		{
			SendMsg (new ObjectMessage (12010, me));
			return base.HandleError (me);
		}


	}
}
