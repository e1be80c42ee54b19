/*
 * Reads a sub-app's config text, held as a string in data, line by line. It fills the app name,
 * version, size text and preview image list from lines that start with known keys.
 */
using ObdaZa;

using UnityEngine;

public class SubAppConfigInfo : ConfigInfo
{
    public string[] previewImageUrls;

    public override void handleText()
    {
        var tx = data as string;
        if (string.IsNullOrEmpty(tx))
        {
            return;
        }
        // Lines with no known key are ignored, and a key repeated later overwrites the earlier
        // value.
        foreach (var str in tx.Split(new string[2] { "\n", "\r" }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            if (str.IndexOf("appname:") == 0)
            {
                // Splitting on the key leaves the text after it: "appname:Demo" gives "Demo", and
                // "appname:" alone gives an empty string.
                var parts = str.Split(new string[1] { "appname:" }, System.StringSplitOptions.RemoveEmptyEntries);
                appname = parts.Length > 0 ? parts[0] : string.Empty;
            }
            if (str.IndexOf("appver:") == 0)
            {
                var parts = str.Split(new string[1] { "appver:" }, System.StringSplitOptions.RemoveEmptyEntries);
                Version = parts.Length > 0 ? parts[0] : string.Empty;
            }
            if (str.IndexOf("appsize:") == 0)
            {
                var parts = str.Split(new string[1] { "appsize:" }, System.StringSplitOptions.RemoveEmptyEntries);
                sizeinfo = parts.Length > 0 ? parts[0] : string.Empty;
            }
            // appsize and android_size both write sizeinfo, so whichever appears last in the text
            // wins.
            if (str.IndexOf("android_size:") == 0)
            {
                var parts = str.Split(new string[1] { "android_size:" }, System.StringSplitOptions.RemoveEmptyEntries);
                sizeinfo = parts.Length > 0 ? parts[0] : string.Empty;
            }
            if (str.IndexOf("preview_imageurls:") == 0)
            {
                var parts = str.Split(new string[1] { "preview_imageurls:" }, System.StringSplitOptions.RemoveEmptyEntries);
                var urls=parts.Length > 0 ? parts[0] : string.Empty;
                // "a.png;b.png" gives two entries; an empty value still gives a one-element array
                // holding an empty string.
                previewImageUrls = urls.Split(';');
            
            }
        }
    }
}
