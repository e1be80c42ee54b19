/*
 * Reads release text from data line by line, taking the author name, release date and release id
 * from lines that start with their keys. Other lines are ignored, and data that is empty or not a
 * string leaves the fields untouched.
 */
using ObdaZa;

using UnityEngine;

public class SubAppReleaseInfo : ConfigInfo
{
    #region release info
    public string authorname;
    public string releasedate;
    public string releaseid;
    #endregion
    public override void handleText()
    {
        var tx = data as string;
        if (string.IsNullOrEmpty(tx))
        {
            return;
        }
        foreach (var str in tx.Split(new string[2] { "\n", "\r" }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            if (str.IndexOf("authorname:") == 0)
            {
                var parts = str.Split(new string[1] { "authorname:" }, System.StringSplitOptions.RemoveEmptyEntries);
                authorname = parts.Length > 0 ? parts[0] : string.Empty;
            }
            // The key in the text is "releasedata:", while the value goes into releasedate.
            if (str.IndexOf("releasedata:") == 0)
            {
                var parts = str.Split(new string[1] { "releasedata:" }, System.StringSplitOptions.RemoveEmptyEntries);
                releasedate = parts.Length > 0 ? parts[0] : string.Empty;
            }
            if (str.IndexOf("releaseid:") == 0)
            {
                // As with the other keys, "releaseid:" with nothing after it gives an empty
                // string.
                var parts = str.Split(new string[1] { "releaseid:" }, System.StringSplitOptions.RemoveEmptyEntries);
                releaseid = parts.Length > 0 ? parts[0] : string.Empty;
            }
        }
    }
}
