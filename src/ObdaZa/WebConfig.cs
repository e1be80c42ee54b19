/*
 * The web settings from StreamingAssets/httpconfig.json: timeouts, the size of a ranged download
 * chunk, and the addresses of the server's calls.
 */
namespace ObdaZa
{
	public static class WebConfig
	{
		// Seconds a download may stall before it fails.
		public static float TIME_OUT = 20;
		// Files larger than this download in HTTP Range chunks of this many bytes.
		public static int STREAM_RES_MINSIZE = 1048576;
		public static bool SUPPORT_STREAM_RES = true;
		public static string WX_ACCESS_TOKEN_URL;
		public static string WX_REFRESH_TOKEN_URL;
		public static string WX_USERINFO_URL;
		public static string ALL_USER_APP_URL;
		public static string FREE_USER_APP_URL;
	}
}
