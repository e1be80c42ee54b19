// Stand-in for the WeChat app on the device and its sign-in SDK, behind the activity's
// isInstallWeChat and WeChatLogin calls. It answers as the SDK's callbacks do, by UnitySendMessage
// to "UserInfoController".receiveWXCode: INSTALL or NOT_INSTALL, and for a sign-in the user's
// answer: a new auth code for the account signed in on the device, or the error code set in Refusal.
namespace UnityEngine
{
	public static class WeChatApp
	{
		public static bool Installed = true;
		/// <summary>The WeChat account signed in on the device; its auth codes start with it.</summary>
		public static string Account = "wxuser";
		/// <summary>When set, a sign-in answers this SDK error code (e.g. "-2", cancelled) instead of a code.</summary>
		public static string Refusal;
		static int codes;

		internal static void Register()
		{
			AndroidDevice.Handlers["isInstallWeChat"] = args =>
			{
				Answer(Installed ? "INSTALL" : "NOT_INSTALL");
				return null;
			};
			AndroidDevice.Handlers["WeChatLogin"] = args =>
			{
				if (Installed) Answer(Refusal ?? Account + "-" + (++codes));
				return null;
			};
		}

		static void Answer(string message)
		{
			AndroidDevice.UnitySendMessage("UserInfoController", "receiveWXCode", message);
		}
	}
}
