/*
 * Where the app keeps its files (the download cache under the persistent data folder, the shipped
 * StreamingAssets' URL, a sub-app's places on the device and the server) and the device's state
 * (the network, as NetState's values, and the iPhone X screen).
 */
using UnityEngine;

public static class Config
{
    // The downloads' places: a sub-app's (packet's) files are kept per platform under the cache
    // (CACHE_PATH/<appid>_<device>/), its archives are downloaded under TEMP_PATH, its version list
    // (<appid>_<device>.ver.txt, the server's name too) under vercache/, and small downloads kept
    // for later (cookies) under RESCACHE_PATH. On the server a sub-app's base URL holds its newest
    // release in newest/: the version list, the packet files in <appid>_<device>/ and the info
    // texts in <appid>_config/.
    public static string TEMP_PATH
    {
        get { return CACHE_ROOTPATH + "temp/"; }
    }

    public static string RESCACHE_PATH
    {
        get { return CACHE_ROOTPATH + "rescache/"; }
    }

    public static string DEVICE
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android"; }
    }

    public static string PlatformPacketid(string packetid)
    {
        return packetid + "_" + DEVICE;
    }

    public static string packetidToCachePath(string packetid)
    {
        return CACHE_PATH + PlatformPacketid(packetid) + "/";
    }

    public static string packetidToTempPath(string packetid)
    {
        return TEMP_PATH + PlatformPacketid(packetid) + "/";
    }

    public static string packetidToVerInfoPath(string packetid)
    {
        return CACHE_ROOTPATH + "vercache/" + PlatformPacketid(packetid) + ".ver.txt";
    }

    /// <summary>The folder of a sub-app's info texts and icon on the server.</summary>
    public static string packetidToConfig(string packetid)
    {
        return packetid + "_config";
    }

    /// <summary>The installed packet's config (PacketResConfig's JSON).</summary>
    public static string packetidToConfigPath(string packetid)
    {
        return packetidToCachePath(packetid) + "config.json";
    }

    public static string appidToSceneFile(string appid)
    {
        return packetidToCachePath(appid) + "scene.bundle";
    }

    public static string appidToHotfixFile(string appid)
    {
        return packetidToCachePath(appid) + "xlua.bundle";
    }

    /// <summary>The newest release under a sub-app's base URL.</summary>
    public static string baseURLToNewestURL(string url)
    {
        return url.TrimEnd('/') + "/newest";
    }

    /// <summary>Free sub-apps keep their releases as the others do.</summary>
    public static string FreeURLToNewestURL(string url)
    {
        return baseURLToNewestURL(url);
    }

    /// <summary>Where updates of a release (or of a file of it) are published: its newest release.</summary>
    public static string baseURLToUpdateURL(string url)
    {
        return url.Contains("/newest") ? url : baseURLToNewestURL(url);
    }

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

    /// <summary>A packet config's states as the panel's error state reads them (see renderType).</summary>
    public static class Tag
    {
        public const ushort DECOMPRESSING = (ushort)ObdaZa.renderType.connectfailed;
        public const ushort UPDATE = (ushort)ObdaZa.renderType.packupadte;
        public const ushort PENDINGDOWN = (ushort)ObdaZa.renderType.outsitepacket;
    }
}
