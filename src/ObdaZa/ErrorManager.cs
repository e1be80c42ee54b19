/*
 * The bus manager for the MessageID.ErrorMsg range: the other managers report failed deliveries
 * to it as ObjectMessage(12xxx, MessageException). Ids of other ranges go to MessageCenter. A
 * download task that failed for good puts the sub-app that ordered it in its error state.
 */
using UnityEngine;

namespace ObdaZa
{
	public class ErrorManager : MsgManagerBase<ErrorManager>
	{
		public void SendMsg (MessageBase msg)
		{
			if (msg.getMessageID () == MessageID.ErrorMsg) {
				if (msg.msgID == (ushort)DownloadMSG.Msg_Down_Error)
					DownloadFailed (((ObjectMessage)msg).value as MessageException);
				HandleMessage (msg);
			} else {
				MessageCenter.Instance.SendMsg (msg);
			}
		}

		/// <summary>
		/// The task ResDownloadCtrl threw (3009): its sub-app (the task's CreatorID, 18089) turns to
		/// SubAppBean.ERROR with the tip of the task's error, which its panel's error state shows.
		/// </summary>
		void DownloadFailed (MessageException me)
		{
			var task = me == null || me.errorentry == null ? null : me.errorentry.info as HttpDownTask;
			if (task == null)
				return;
			SendMsg (new EventMessage (18089, found => {
				var app = found [0] as SubAppBean;
				if (app == null)
					return;
				app.errorbean = new ErrorTipsBean { message = Tip (task.errorid) };
				app.type = SubAppBean.ERROR;
			}, task.CreatorID));
		}

		static string Tip (DownloaderErrorID error)
		{
			switch (error) {
			case DownloaderErrorID.reserror:
				return TipString.errors.HTTP_RES_ERROR;
			case DownloaderErrorID.timeout:
				return TipString.errors.HTTP_TIMEOUT;
			case DownloaderErrorID.rangeerror:
				return TipString.errors.HTTP_RANGE_ERROR;
			default:
				return TipString.errors.HTTP_ERROR;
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
