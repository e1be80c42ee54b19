/*
 * Parses an app's configuration text, held in data once it has loaded, into properties.
 * ConfigInfo.handleText reads the name, version, description and size fields line by line, and
 * AppConfigInfo adds the build number on top of those base fields.
 */
using UnityEngine;

namespace ObdaZa
{
	public class AppConfigInfo : ConfigInfo
	{
		public AppConfigInfo(){

		}
		public int Build{ get; set;}
		public string bundlename{ get; set;}
		public string platform{ get; set;}//Android,IOSPlayer,WSAPlayer

		// updateinfo.txt also gives the build number ("Build:2") that AppHotfixCtrl compares.
		public override void handleText ()
		{
			base.handleText ();
			// Null or non-text data becomes an empty string, so no lines are parsed. For example,
			// "Build: 12" becomes " 12" after the prefix is cut and "12" after Trim, which sets
			// Build to 12. A Build line whose remainder is not an integer makes int.Parse throw
			// out of handleText.
			foreach (string line in (data as string ?? "").Split (new string[]{ "\n", "\r" }, System.StringSplitOptions.RemoveEmptyEntries)) {
				if (line.IndexOf ("Build:") == 0) {
					Build = int.Parse (line.Substring ("Build:".Length).Trim ());
				}
			}
		}
	}


	public class ConfigInfo : ResloadInfo
	{
		public ConfigInfo(){
		}
		public string Version{ get; set;}
		public string instruction{ get; set;}
		public string sizeinfo{ get; set;}
		public string appname{ get; set;}
		public virtual void handleText ()
		{
			string textcontent = data as string;
			if (string.IsNullOrEmpty (textcontent))
				return;
			// Splitting on both \n and \r, with empty entries removed, treats Unix and Windows
			// line endings alike.
			string[] lines = textcontent.Split (new string[]{ "\n", "\r" }, System.StringSplitOptions.RemoveEmptyEntries);
			// A key counts only at the very start of a line, so indented lines and unknown lines
			// are ignored. A key that appears on several lines keeps its last value.
			foreach (string line in lines) {
				if (line.IndexOf ("appname:") == 0) {
					// Splitting on the key removes the prefix: "appname:Foo" gives ["Foo"], while
					// a bare "appname:" gives an empty array and so an empty name.
					string[] strs = line.Split (new string[]{ "appname:" }, System.StringSplitOptions.RemoveEmptyEntries);
					appname = strs.Length > 0 ? strs [0] : "";
				}
				if (line.IndexOf ("appver:") == 0) {
					string[] strs = line.Split (new string[]{ "appver:" }, System.StringSplitOptions.RemoveEmptyEntries);
					Version = strs.Length > 0 ? strs [0] : "";
				}
				if (line.IndexOf ("appdes:") == 0) {
					string[] strs = line.Split (new string[]{ "appdes:" }, System.StringSplitOptions.RemoveEmptyEntries);
					instruction = strs.Length > 0 ? strs [0] : "";
					Debug.Log(instruction);
				}
				if (line.IndexOf ("appsize:") == 0) {
					string[] strs = line.Split (new string[]{ "appsize:" }, System.StringSplitOptions.RemoveEmptyEntries);
					sizeinfo = strs.Length > 0 ? strs [0] : "";
				}
			}
		}
	}
}
