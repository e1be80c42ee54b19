/*
 * The version lists of the installed packets, by packet id: each is kept on disk at
 * Config.packetidToVerInfoPath with every file's state, so a new start picks up where the last one
 * left off (files still to fetch, partial files to resume, archives to unpack).
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObdaZa;
using UnityEngine;

public class LocalVersion
{
    public Dictionary<string, PacketVerInfo> packetVerInfos = new Dictionary<string, PacketVerInfo>();

    /// <summary>
    /// Reads the packet's saved version list (its files' addresses under url) and hands it to
    /// onInit; a packet with no list is left alone.
    /// </summary>
    public void BeginInitVerCache(Action<PacketVerInfo> onInit, string packetid, string url)
    {
        PacketVerInfo info = new PacketVerInfo(packetid);
        if (!File.Exists(info.savepath))
        {
            Debug.Log("(ver)no version cache for " + packetid);
            return;
        }
        info.Rooturl = url;
        if (!info.ReadLocal(info.savepath))
        {
            Debug.LogWarning("(ver)version cache of " + packetid + " has no files");
            return;
        }
        packetVerInfos[packetid] = info;
        onInit(info);
    }

    public void SaveGroup(string packetid)
    {
        PacketVerInfo info;
        if (!packetVerInfos.TryGetValue(packetid, out info))
        {
            Debug.LogError("(ver)no version list of " + packetid);
            return;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(info.savepath));
        info.SaveLocal();
    }

    public void removeGroupVerCache(string packetid)
    {
        packetVerInfos.Remove(packetid);
        string path = Config.packetidToVerInfoPath(packetid);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
}
