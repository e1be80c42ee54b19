/*
 * The message every bus call carries, and the contracts around it: the manager ranges (MessageID),
 * the listener and error-handler interfaces, the delegate used for asynchronous delivery, and the
 * error entry a failed delivery is reported with.
 */
using System;

namespace ObdaZa
{
	/// <summary>
	/// One manager per block of MessageDef.MsgSpan ids; each value is the first id of its block.
	/// </summary>
	public enum MessageID : ushort
	{
		CenterMsg = 0,
		DownMsg = 3000,
		ResourceMsg = 6000,
		NetMsg = 9000,
		ErrorMsg = 12000,
		UIMsg = 15000,
		DataMsg = 18000,
		SceneMsg = 21000,
		UserMsg = 24000,
		ApplicationMsg = 27000,
		HotfixMsg = 30000,
		IAPMsg = 33000,
		ViewModelMsg = 36000
	}

	public class MessageBase
	{
		public ushort msgID;
		// Delivered on a worker (MsgManagerBase) or a named thread (MsgManagerMono) when set.
		public bool isAsync;
		// What a failed delivery does: report it and go on to the next listener unless changed.
		public ErrorPriority errorPriority = ErrorPriority.warning;
		// Called with the listener's result after an asynchronous delivery.
		public Action<bool> callback;

		public MessageBase (ushort id)
		{
			msgID = id;
		}

		/// <summary>
		/// The manager range the id falls in, e.g. 18042 / 3000 = 6, so DataMsg (18000).
		/// </summary>
		public MessageID getMessageID ()
		{
			return (MessageID)(msgID / MessageDef.MsgSpan * MessageDef.MsgSpan);
		}

		public override string ToString ()
		{
			return GetType ().Name + "(" + msgID + ")";
		}
	}

	public interface IMessageListener
	{
		bool HandleMessage (MessageBase msg);

		// Lower values are called first among the listeners of one id.
		int MessagePriority ();
	}

	public interface IMessageError
	{
		bool HandleError (MessageException me);
	}

	public delegate bool MessageDelegate<T> (T msg);

	public enum ErrorPriority
	{
		ignore,
		warning,
		exception,
		system
	}

	/// <summary>
	/// What went wrong in one delivery: the message, the listener node it failed in and any
	/// detail the listener attached.
	/// </summary>
	public class ErrorHandleEntry
	{
		public MessageBase errormsg;
		public MessageNodeBase errornode;
		public object info;
	}

	public class MessageException : Exception
	{
		public ErrorHandleEntry errorentry;

		public override string Message
		{
			get
			{
				if (errorentry == null || errorentry.errormsg == null) {
					return "message failed";
				}
				return "message " + errorentry.errormsg.msgID + " failed" + (errorentry.info == null ? "" : ": " + errorentry.info);
			}
		}
	}
}
