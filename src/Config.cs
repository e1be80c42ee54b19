/*
 * Where the app keeps its files: the roots of the download cache under the persistent data folder
 * and the URL of the shipped StreamingAssets;
 * and the device's state: the network (NetState's values) and the iPhone X screen.
 */
using UnityEngine;

public static class Config
{
    public static string CACHE_ROOTPATH
    {
        get { return Application.persistentDataPath + "/"; }
    }

    public static string CACHE_PATH
    {
        get { return CACHE_ROOTPATH + "cache/"; }
    }

    /// <summary>The URL WWW reads a path under StreamingAssets by (Unity's Android path is already a jar:file:// URL).</summary>
    public static string PlatformStreamingAssetPath(string path)
    {
        string root = Application.streamingAssetsPath;
        return (root.Contains("://") ? root : "file://" + root) + "/" + path;
    }

    public static bool ISIPHONEX;

    public static int getNetState()
    {
        return (int)Application.internetReachability;
    }
}
