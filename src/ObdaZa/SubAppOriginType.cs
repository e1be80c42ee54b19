/*
 * Where a listed sub-app comes from, kept as its tag (SubAppBean.tags): the server's list (401),
 * a bucket and ids typed in (402), both read over HTTP, or the custom list shipped in
 * StreamingAssets (403), read from disk (SubAppResCtrl picks the load by these tags).
 */
namespace ObdaZa
{
	public enum SubAppOriginType : ushort
	{
		cloud = 401,
		import = 402,
		custom = 403
	}
}
