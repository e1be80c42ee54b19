/*
 * One way of signing in (admin, guest, WeChat): UserInfoController holds one widget per UserType and
 * calls it for the user's requests; a widget talks to the data and net controllers of its kind
 * through the bus.
 */
using System;

namespace ObdaZa
{
	public abstract class UserWidgetBase
	{
		public UserType type;
		// Set once init has run; UserControllerBase runs it once per widget.
		public bool initialized;
		// 1 while this kind of user is logged in (the admin widget keeps it).
		public int logged;

		public void SendMsg(MessageBase msg)
		{
			UserInfoManager.Instance.SendMsg(msg);
		}

		/// <summary>Sets the sign-in up and asks the data controller of this kind for the last user.</summary>
		public abstract void init();
		public abstract void login();
		/// <summary>Logs the restored last user in again, with the refresh token it was saved with.</summary>
		public abstract void loginlast(string refreshtoken);
		public abstract void logout();
		public abstract void logup();
		public abstract void getToken();
		public abstract void reqUserInfo();
		public abstract void UpdateUserSetting(string setting);
		/// <summary>Calls onfinish with the current UserInfoBean of this kind in place of userdata.</summary>
		public abstract void getUserData(Action<object[]> onfinish, object userdata);
	}
}
