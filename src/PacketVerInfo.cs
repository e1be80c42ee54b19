/*
 * Holds one package's version manifest: a version id, an expected file count, and a map from
 * relative path to PacketResInfo, each with a numeric state. Read parses manifest text into that
 * map, setting each file's download URL and save location and adjusting its state from what
 * already exists on disk. SaveLocal writes the map back in the same format, and ReadLocal loads
 * that file and feeds it to Read. The getNeed methods filter the map by state to pick files for
 * download, update or decompression.
 */
using System.Collections.Generic;
using ObdaZa;
using UnityEngine;
using System;
using System.IO;

//版本信息
public class PacketVerInfo : VerInfo
{
    public string packetid = "";
    private string rooturl = ""; 



    /// <summary>
    /// Setting the root also recomputes url from the root and resname. The appended slash keeps the
    /// root's last segment, so root …/pk and resname a.ver.txt give …/pk/a.ver.txt. resname must
    /// already be set, as the first constructor does.
    /// </summary>
    public new string Rooturl
    {
        set
        {
            rooturl = value;
            
            url = new Uri(new Uri(rooturl + "/"), resname).AbsoluteUri;

        }
        get
        {
            return rooturl;
        }

    }

    //场景root路径
    public new string resUriBase
    {
        // Computed on each read from Rooturl plus the platform form of the packet id; the private
        // setter does nothing.
        get
        {

            Uri resUrl = new Uri(new Uri(Rooturl + "/"), Config.PlatformPacketid(packetid));
            return resUrl.AbsoluteUri;
        }
        private set
        {

        }
    }

    //保存文件列表
    public Dictionary<string, PacketResInfo> listfiles = new Dictionary<string, PacketResInfo>();


    /// <summary>
    /// Derives the manifest save path, cache folder and remote manifest name from the packet id.
    /// </summary>
    public PacketVerInfo(string packetid)
    {
        this.packetid = packetid;

        savepath = Config.packetidToVerInfoPath(packetid);

        resSavePathBase = Config.packetidToCachePath(packetid);

        resname = Config.PlatformPacketid(packetid) + ".ver.txt";

        Tag = Tag + "@verinfo@packet";

    }


    /// <summary>
    /// Sets only the id and expected file count; savepath, resSavePathBase and resname keep their
    /// inherited values.
    /// </summary>
    public PacketVerInfo(string packetid,int groupfilecount) {
        this.packetid = packetid;
        this.groupfilecount = groupfilecount;

        Tag = Tag + "@verinfo@packet";

    }



    /// <summary>
    /// Selects files whose state has a nonzero last decimal digit: 11 or 21 qualify, while 10 or 20
    /// do not.
    /// </summary>
    public List<PacketResInfo> getNeedHandleResinfos()
    {
        List<PacketResInfo> needhandleinfos = new List<PacketResInfo>() { };

        foreach (PacketResInfo file in listfiles.Values)
        {
            if ((int)file.state % 10 >= 1)
            {
                needhandleinfos.Add(file);
            }
        }
        return needhandleinfos;
    }


    public List<PacketResInfo> getNeedUpdateResinfos()
    {

        List<PacketResInfo> needhandleinfos = new List<PacketResInfo>() { };

        foreach (PacketResInfo file in listfiles.Values)
        {
            if (file.state == ResState.ResState_InUpdate || file.state == ResState.ResState_NeedUpdate)
            {
                needhandleinfos.Add(file);
            }

        }
        return needhandleinfos;

    }

    public List<PacketResInfo> getNeedDownResinfos()
    {
        List<PacketResInfo> needhandleinfos = new List<PacketResInfo>() { };

        foreach (PacketResInfo file in listfiles.Values)
        {

            if (file.state == ResState.ResState_InDown || file.state == ResState.ResState_UseRemote)
            {
                needhandleinfos.Add(file);
            }
        }
        return needhandleinfos;
    }

    //获取待解压资源
    public List<PacketResInfo> getPendingDecompressResinfos()
    {

        List<PacketResInfo> needhandleinfos = new List<PacketResInfo>() { };

        foreach (PacketResInfo file in listfiles.Values)
        {

            if (file.state == ResState.ResState_NeedDecompress)
            {
                needhandleinfos.Add(file);
            }
        }
        return needhandleinfos;
    }




    //保存本地
    public void SaveLocal()
    {
        // Header line Ver:listverid|FileCount:groupfilecount, then one path|size|state line per
        // file, the format Read parses back.
        string txt= "Ver:" + listverid+"|FileCount:"+groupfilecount+ "\n";
        foreach (KeyValuePair<string, PacketResInfo> f in listfiles)
        {
            txt += f.Value.ToString() + "\n";
        }

        // File.Create replaces any existing manifest at savepath.
        using (FileStream sw = File.Create(savepath))
        {
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(txt);
            sw.Write(buffer, 0, buffer.Length);
            sw.Close();
            sw.Dispose();
        }
    }



    //读取远端
    public bool Read(string txt)
    {

        // Splitting on both \n and \r with empty entries removed accepts LF and CRLF text alike.
        string[] lines = txt.Split(new string[] { "\n","\r" }, System.StringSplitOptions.RemoveEmptyEntries);

        if (lines.Length == 0)
        {
            return false;
        }
        foreach (string line in lines)
        {

            if (line.IndexOf("Ver:") >= 0)
            {

                Debug.Log("sssff" + txt);              



                // Ver:3|FileCount:12 splits into 3 and 12; int.Parse throws if either part is not
                // an integer.
                string[] targetdata = line.Split(new string[] { "Ver:", "|FileCount:"}, System.StringSplitOptions.RemoveEmptyEntries);
                Debug.Log("sssff" + targetdata[0]);
                int verid = int.Parse(targetdata[0]);
                int filecount = int.Parse(targetdata[1]);
                groupfilecount = filecount;

                listverid = verid;

            }
            else
            {


                

                string[] fileinfos = line.Split('|');

                // A file line is kept only if its path resolves inside both the cache folder and
                // the temp folder; any other line is skipped.
                if (!IsInsideFolder(resSavePathBase, fileinfos[0]) || !IsInsideFolder(Config.packetidToTempPath(packetid), fileinfos[0]))
                {
                    continue;
                }

                // A repeated path replaces the earlier entry.
                listfiles[fileinfos[0]] = new PacketResInfo(packetid, fileinfos[0], int.Parse(fileinfos[1]));


                PacketResInfo file = listfiles[fileinfos[0]];

                // Lines with only path and size default to 11, the unloaded state per the comment.
                int state = 11;//处于未加载状态

                if(fileinfos.Length>2)
                {
                    state = int.Parse(fileinfos[2]);
                }

                




                file.state = (ResState)state;

                file.url = new Uri(new Uri(resUriBase + "/"), file.path).AbsoluteUri;





                //判断压缩类型
               if (file.compressType != CompressType.none)
                {
                    // Compressed files are saved under the temp folder, others directly in the
                    // cache folder.
                    file.savepath = Path.Combine(Config.packetidToTempPath(packetid), file.path);
                }
                else
                {
                    file.savepath = Path.Combine(resSavePathBase, file.path);
                }

                // 还需要是否有资源
                if (state == 11)
                {
                    // An unloaded file that already has a copy in the temp or save location is
                    // switched to InDown.
                    if (File.Exists(file.tmppath) || File.Exists(file.savepath))
                    {
                        file.state = ResState.ResState_InDown;
                    }

                }


              
                // A state-21 file with a copy on disk likewise becomes InUpdate, and its URL is
                // always converted by baseURLToUpdateURL.
                if (state == 21)
                {
                    if (File.Exists(file.tmppath) || File.Exists(file.savepath))
                    {
                        file.state = ResState.ResState_InUpdate;
                    }

                    file.url = Config.baseURLToUpdateURL(file.url);

                }

            }
        }
        // Returns false when no file line survived, even if a header was read.
        if (listfiles.Count == 0)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Resolves both paths to absolute form and compares by prefix with a trailing separator. A ../
    /// path that climbs out fails, and a sibling such as cache2 does not match cache. An empty base
    /// counts as the working directory.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string relativePath)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
        string full = Path.GetFullPath(Path.Combine(root, relativePath));
        root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return full.StartsWith(root, StringComparison.Ordinal);
    }


    /// <summary>
    /// Reads the whole file, decodes it as UTF-8, and returns Read's result for that text.
    /// </summary>
    public override bool ReadLocal(string filename)
    {
        string txt = null;
        using (FileStream sr = File.OpenRead(filename))
        {
            byte[] buffer = new byte[sr.Length];
            sr.Read(buffer, 0, buffer.Length);
            txt = System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);
            sr.Close();
            sr.Dispose();
        }

        return Read(txt);
    }

}
