/*
 * Describes one file of a package: relative path, size and packet id. Its temp path lies under the
 * packet's temp folder, and ToString gives the path|size|state line used in the saved manifest.
 */
using ObdaZa;
using UnityEngine;

//包资源
public class PacketResInfo : ResInfo
{
    public PacketResInfo(string packetid, string name,int size):base()
    {
        type = InfoType.PacketInfo;
        path = name;
        this.size = size;
        dataid = packetid;


        tmppath = Config.packetidToTempPath(packetid) + name;


        PathList = GetPathList(name);

        FileName = PathList[PathList.Length - 1];
        resname = FileName.Split('.')[0];

        Tag = Tag + "@packet";




    }



    public override string ToString()
    {


        return path + "|" + size + "|" + (int)state;
    }






    /// <summary>
    /// 保存临时路径
    /// </summary>
    public string tmppath;

}
