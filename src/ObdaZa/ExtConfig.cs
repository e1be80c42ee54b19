/*
 * The app's settings from StreamingAssets/extconfig.json: its name and version, the server bucket,
 * the sub-app ids, the WeChat app, the login channel and the update-check spans.
 */
namespace ObdaZa
{
	public static class ExtConfig
	{
		public static string APPNAME;
		public static string VERSION = "1";
		public static int channelid;
		public static string BUCKETROOTURL;
		public static string WEBVIEWURL;
		public static string APPID = "";
		public static string FREEBUCKET = "";
		public static string customappid = "";
		public static string WX_APPID;
		public static string WX_SECRET;
		public static double TOKEN_EXPIRED_TIME;
		public static float APP_CHECK_UPDATE_SPAN;
		public static float SUBAPP_CHECK_UPDATE_SPAN;
		public static int open_reporter;
		// The current database's file (a SimpleSQLManager's workingName); BrowserDataController picks
		// it out before this file is read, so it has its value here too.
		public static string sqlversion = "browser_v2.db";
		public static int ISTEST;
		public static string QA_QQ;
		public static string QA_TEL;
	}
}
