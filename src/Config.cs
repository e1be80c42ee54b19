/*
 * Where the app keeps its files: the roots of the download cache under the persistent data folder;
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

    public static bool ISIPHONEX;

    public static int getNetState()
    {
        return (int)Application.internetReachability;
    }
}
