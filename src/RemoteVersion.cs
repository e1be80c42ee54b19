/*
 * Parses a packet's version list and turns it into per-file download entries in the LocalVersion
 * record. InitInstallInfo builds a fresh local record for a first install and marks every listed
 * file to be fetched from the remote source. BeginCheckUpdate compares list version numbers and
 * goes on to MergeVersion only when the remote one is higher. MergeVersion marks every remote file
 * as needing an update and adds new ones. Parsed packets are kept in packetiInfos by packet id,
 * and both paths report the affected files through the onfinish callback.
 */
using ObdaZa;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class RemoteVersion
{
    public class RemotePacketInfo
    {
        public class FileInfo
        {
            public string name;
            public int length;

            public FileInfo(string name, int len)
            {
                this.name = name;
                this.length = len;
            }
        }

        public string urlbase;

        public string tag;
        public string savepath;
        public string packetid;
        public string hash;
        public int filecount;
        public int ver;
        public Dictionary<string, FileInfo> files = new Dictionary<string, FileInfo>();

        public RemotePacketInfo(string packetid)
        {
            this.packetid = packetid;
        }

        /// <summary>
        /// Lines are split on both \n and \r with empty entries dropped, so \r\n text yields one
        /// entry per line. A later line with the same file name replaces the earlier one.
        /// </summary>
        public void Read(string txt)
        {
      UnityEngine.Debug.Log(txt);
            foreach ( var str in txt.Split (new string[2]{"\n","\r"}, System.StringSplitOptions.RemoveEmptyEntries))
            {
                if (str.IndexOf("Ver:") == 0)
                {
                    // For "Ver:3|FileCount:12", splitting on both markers leaves ["3", "12"], so
                    // ver is 3 and filecount is 12. Non-numeric values make int.Parse throw.
                    var headerParts = str.Split(new string[2] { "Ver:", "|FileCount:" }, System.StringSplitOptions.RemoveEmptyEntries);
                    this.filecount = int.Parse(headerParts[1]);
                    this.ver = int.Parse(headerParts[0]);
                }
                else
                {
                    var fields = str.Split('|');
                    if (!IsRelativeFileName(fields[0]))
                    {
                        UnityEngine.Debug.LogWarning("(ver)skip file name:" + fields[0]);
                        continue;
                    }
                    // The size field may be bare, as in "a/b.png|1024", or carry a prefix before
                    // '@', as in "a/b.png|x@1024"; either form gives a length of 1024.
                    var sizeParts = fields[1].Split('@');
                    int len = 0;
                    if (sizeParts.Length > 1)
                    {

                        len =int.Parse( sizeParts[1]);
                    }else
                    {
                        len = int.Parse(fields[1]);
                    }
                    files[fields[0]] = new FileInfo(fields[0], len);
                }
            }
        }

        /// <summary>
        /// Accepts only relative names. Empty names, rooted paths, anything containing ':' and any
        /// segment that is ".." after trimming are refused, so "a/../b" fails while "a/..b" passes.
        /// </summary>
        private static bool IsRelativeFileName(string name)
        {
            if (string.IsNullOrEmpty(name) || Path.IsPathRooted(name) || name.IndexOf(':') >= 0)
            {
                return false;
            }
            foreach (var part in name.Split('/', '\\'))
            {
                if (part.Trim() == "..")
                {
                    return false;
                }
            }
            return true;
        }
    }

    public Dictionary<string, RemotePacketInfo> packetiInfos = new Dictionary<string, RemotePacketInfo>();

    public int ver { get; private set; }
    public string remoteurl { get; private set; }

    public bool isworking { get; set; }

    public void InitInstallInfo(PacketVerInfo info, LocalVersion verLocal, Action<List<PacketResInfo>> onfinish)//init
    {
        string packetid = info.packetid;
        RemotePacketInfo pInfo = new RemotePacketInfo(packetid);
        pInfo.urlbase = info.resUriBase;
        pInfo.savepath = info.resSavePathBase;
        pInfo.Read(info.LoadAsString());
        pInfo.tag = info.Tag;

        packetiInfos[packetid] = pInfo;

        // Replaces any existing local record for this packet, so its earlier file entries are
        // discarded.
        verLocal.packetVerInfos[packetid] = new PacketVerInfo(packetid);
        List<PacketResInfo> pr = new List<PacketResInfo>();
        var pv = verLocal.packetVerInfos[packetid];

        pv.groupfilecount = pInfo.filecount;
        pv.listverid = pInfo.ver;
        pv.Tag = pInfo.tag;
        foreach (var file in pInfo.files)
        {
            PacketResInfo resInfo = new PacketResInfo(packetid, file.Key, file.Value.length);
            resInfo.state = ResState.ResState_UseRemote;

            resInfo.url = new Uri(new Uri(pInfo.urlbase + "/"), file.Key).AbsoluteUri; ;
            // Compressed files go to the packet's temp path; all others go directly under the
            // packet's save path.
            if (resInfo.compressType != CompressType.None)
            {
                resInfo.savepath = Path.Combine(Config.packetidToTempPath(pInfo.packetid), resInfo.path);
            }
            else
            {
                resInfo.savepath = Path.Combine(pInfo.savepath, resInfo.path);
            }
            pv.listfiles.Add(file.Key, resInfo);

            pr.Add(resInfo);
    }
    verLocal.SaveGroup(packetid);
        onfinish(pr);
    }

    public void BeginCheckUpdate(PacketVerInfo info, LocalVersion verLocal, Action<List<PacketResInfo>> onfinish)
    {
        isworking = true;
        string packetid = info.packetid;
        RemotePacketInfo pInfo = new RemotePacketInfo(packetid);
        pInfo.urlbase = info.resUriBase;
        // Only urlbase is set here; new files in MergeVersion take their save path from the local
        // record instead.
        pInfo.Read(info.verText);
        if (!verLocal.packetVerInfos.ContainsKey(packetid))
        {
            Debug.Log("(ver)packet 本地不存在 检查更新错误");
            return;//xx 本地不存在应该下载好才进这个场景 不处理
        }
        // An equal or lower remote version counts as current, and onfinish then receives null
        // rather than an empty list.
        if (verLocal.packetVerInfos[packetid].listverid < pInfo.ver)
        {
            packetiInfos[packetid] = pInfo;
            Debug.Log("(ver)packet有新版本改变:" + packetid + " 下载同步");
        }
        else
        {
            onfinish(null);
            Debug.Log("(ver)packet版本已经是最新" + packetid);
            return;
        }

        MergeVersion(packetid, verLocal, onfinish);
    }

    void MergeVersion(string packetid, LocalVersion verLocal, Action<List<PacketResInfo>> onfinish)
    {
        Debug.Log("开始服务器文件与本地文件信息混合");
        int addcount = 0;
        int updatecount = 0;
        List<PacketResInfo> lr = new List<PacketResInfo>();
        var pInfo = packetiInfos[packetid];
        var pv = verLocal.packetVerInfos[packetid];
        Debug.Log("check packet=====================>" + packetid);
        // The local list version is updated before the files are walked.
        pv.listverid = pInfo.ver;
        foreach (var file in pInfo.files)
        {
            Debug.Log("check files=====>" + file.Key);
            // Files present only locally are left untouched. Every remote file is returned,
            // whether known or new, with its size and url refreshed.
            if (pv.listfiles.ContainsKey(file.Key))
            {
                var resInfo = pv.listfiles[file.Key];
                resInfo.size = file.Value.length;
                resInfo.state = ResState.ResState_NeedUpdate;
        resInfo.url = new Uri(new Uri(pInfo.urlbase + "/"), file.Key).AbsoluteUri;
                lr.Add(resInfo);
                updatecount++;
                Debug.Log("(ver)update:" + file.Key);
            }
            else
            {
                Debug.Log ("(ver)add:" + file.Key);
                PacketResInfo resInfo = new PacketResInfo(packetid, file.Key, file.Value.length);
                resInfo.state = ResState.ResState_NeedUpdate;
                resInfo.savepath = Path.Combine(resInfo.compressType != CompressType.None ? Config.packetidToTempPath(packetid) : pv.resSavePathBase, file.Key);

        resInfo.url = new Uri(new Uri(pInfo.urlbase + "/"), file.Key).AbsoluteUri;
                pv.listfiles.Add(file.Key, resInfo);
                lr.Add(resInfo);
                addcount++;
            }
        }
        Debug.Log("(ver)addcount:" + addcount + ",updatecount:" + updatecount);

        // Each remote file bumps one of the two counters, so the group is saved whenever the
        // remote list has at least one file.
        if (addcount > 0 || updatecount > 0)
        {
            verLocal.SaveGroup(packetid);
        }
        onfinish(lr);//normal
    }
}
