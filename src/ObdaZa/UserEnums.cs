/*
 * The user kinds and the sign-in codes: a UserType's value is the type a UserInfoBean is saved with
 * (0 admin, 1 guest, 2 WeChat) and the key of its widget; WXStateCode holds the answers the WeChat
 * SDK's callback hands to UserInfoController.receiveWXCode (INSTALL / NOT_INSTALL, or BaseResp's
 * error codes); NetState holds Config.getNetState's values (Unity's NetworkReachability).
 */
namespace ObdaZa
{
	public enum UserType
	{
		AdminUser = 0,
		GuestUser = 1,
		ThirdPartyUser = 2,
		AccountUser = 3
	}

	/// <summary>
	/// A user's login kind, as UserInfoBean.type.
	/// </summary>
	public enum LoginType
	{
		ADMIN = UserType.AdminUser,
		GUEST = UserType.GuestUser,
		WX = UserType.ThirdPartyUser,
		DISH = UserType.AccountUser
	}

	/// <summary>
	/// Which login button MainLayerUI shows for an IntegerMessage on UIEvent.EVENT_UPDATE_PANEL_SET_ACTIVE.
	/// </summary>
	public enum PopContentType
	{
		None = 0,
		Guest = 1,
		Wx = 2
	}

	public static class WXStateCode
	{
		public const string INSTALL = "INSTALL";
		public const string NOT_INSTALL = "NOT_INSTALL";
		public const string ERR_COMM = "-1";
		public const string ERR_USER_CANCEL = "-2";
		public const string ERR_SENT_FAILED = "-3";
		public const string ERR_AUTH_DENIED = "-4";
		public const string ERR_UNSUPPORT = "-5";
		public const string ERR_BAN = "-6";
	}

	/// <summary>
	/// Config.getNetState's values: ints, as its callers compare them with numbers too.
	/// </summary>
	public static class NetState
	{
		public const int NotReachable = 0;
		public const int ReachableViaCarrierDataNetwork = 1;
		public const int ReachableViaLocalAreaNetwork = 2;
	}
}
