/*
 * The message kinds the controllers send: one payload each (object, string, int, a wrapped
 * message), a request answered through a callback (EventMessage, NetMessage), and a resource
 * order request naming the ids to send when the order is done (OrderMessage).
 */
using System;

namespace ObdaZa
{
	public class ObjectMessage : MessageBase
	{
		public object value;

		public ObjectMessage (ushort id, object value) : base (id)
		{
			this.value = value;
		}
	}

	public class StringMessage : MessageBase
	{
		public string value;

		public StringMessage (ushort id, string value) : base (id)
		{
			this.value = value;
		}
	}

	public class IntegerMessage : MessageBase
	{
		public int value;

		public IntegerMessage (ushort id, int value) : base (id)
		{
			this.value = value;
		}
	}

	/// <summary>
	/// Carries another message: UserInfoController reads the inner id and value on
	/// EVENT_EXECUTE_LOGIN, and MessageCenter re-sends the inner one on id 1.
	/// </summary>
	public class ContextMessage : MessageBase
	{
		public MessageBase value;

		public ContextMessage (ushort id, MessageBase value) : base (id)
		{
			this.value = value;
		}
	}

	/// <summary>
	/// A request whose handler fills or replaces datas and calls callback with them.
	/// </summary>
	public class EventMessage : MessageBase
	{
		public new Action<object[]> callback;
		public object[] datas;

		public EventMessage (ushort id, Action<object[]> callback, params object[] datas) : base (id)
		{
			this.callback = callback;
			this.datas = datas;
		}
	}

	/// <summary>
	/// A web request: param is the request bean, callback gets the parsed answer.
	/// </summary>
	public class NetMessage : MessageBase
	{
		public object param;
		public new Action<object> callback;

		public NetMessage (ushort id, object param, Action<object> callback) : base (id)
		{
			this.param = param;
			this.callback = callback;
		}
	}

	/// <summary>
	/// Asks a resource controller for an order on creatorID's files; orderfinishMsgID are added to
	/// the order's finish targets.
	/// </summary>
	public class OrderMessage : MessageBase
	{
		public string creatorID;
		public ushort[] orderfinishMsgID;

		public OrderMessage (ushort id, string creatorID, ushort[] orderfinishMsgID) : base (id)
		{
			this.creatorID = creatorID;
			this.orderfinishMsgID = orderfinishMsgID ?? new ushort[0];
		}
	}
}
