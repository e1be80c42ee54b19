/*
 * The base of the user controller: a bus listener of the user range (UserInfoManager) that keeps
 * one sign-in widget per user type. A widget is made (UserWidgetFactory) and initialised once;
 * asking for it again gives the same widget.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObdaZa
{
	public class UserControllerBase : MonobehaviorListener
	{
		public ushort[] msgids;
		readonly Dictionary<int, UserWidgetBase> widgets = new Dictionary<int, UserWidgetBase>();

		public void RegisterSelf(IMessageListener listener, params ushort[] msgids)
		{
			this.msgids = this.msgids.Union(msgids).ToArray();
			UserInfoManager.Instance.RegisterMessage(listener, msgids);
		}

		public void UnRegisterSelf(IMessageListener listener, params ushort[] msgids)
		{
			this.msgids = this.msgids.Except(msgids).ToArray();
			UserInfoManager.Instance.UnRegisterMessage(listener, msgids);
		}

		public void SendMsg(MessageBase msg)
		{
			UserInfoManager.Instance.SendMsg(msg);
		}

		/// <summary>The widget of a user type (its int value), or null when none was made.</summary>
		public UserWidgetBase GetUserWidget(int type)
		{
			UserWidgetBase widget;
			widgets.TryGetValue(type, out widget);
			return widget;
		}

		public UserWidgetBase CreateUserWidget(UserType type)
		{
			UserWidgetBase widget = GetUserWidget((int)type);
			if (widget == null)
			{
				widget = UserWidgetFactory.Create(type);
				widgets[(int)type] = widget;
			}
			if (!widget.initialized)
			{
				widget.init();
			}
			return widget;
		}

		void OnDestroy()
		{
			if (msgids != null)
			{
				UnRegisterSelf(this, msgids);
			}
		}
	}
}
