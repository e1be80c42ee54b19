/*
 * Keeps one LocalVersion of installed packet resources and turns version results into chained
 * orders: a download, then a decompress if any file is compressed, then a reload of the packet
 * config. Three messages start this: version cache setup, an update check (6021) and an install
 * (UPDATE_SUBAPP). Each produces a list of PacketResInfo, which is chained and sent as
 * CREATE_FILE_DOWNLOAD_ORDER. Download and decompress orders both name 6023 as their update
 * target. The 6023 case sets the state of the finished resource and saves its group in verLocal. A
 * delete message removes a packet's cache and temp folders and its version cache entry.
 */
using ObdaZa;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PacketResCtrl : ResourceController
{
    /// <summary>
    /// Created once in Awake and shared by every version check and install this controller starts.
    /// RemoteVersion receives it in both of those paths.
    /// </summary>
    public LocalVersion verLocal
    {
        get;
        private set;
    }
    private void Awake()
    {
        msgids = new ushort[] { ToolMessageHelper.GET_PACKET_CONTENT_CONFIG, 6021, 6023, (ushort)ResMsgID.Res_Delect_App_Order, MessageDef.UPDATE_SUBAPP};
        RegisterSelf(this, msgids);
        ConvertInstance();
        verLocal = new LocalVersion();
    }

    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case ToolMessageHelper.GET_PACKET_CONTENT_CONFIG:
                {
                    PacketResConfig config = ((msg as ObjectMessage).value) as PacketResConfig;
                    // PacketResInitFinish is passed as the completion callback, so the resulting
                    // PacketVerInfo reaches HandleVerinfo.
                    verLocal.BeginInitVerCache(PacketResInitFinish, config.packetid, config.url);
                    break;
                }
            case 6021:
                {
                    PacketVerInfo verinfo = ((msg as ObjectMessage).value as PacketVerInfo);
                    PacketResCheckUpdate(verinfo);
                    break;
                }
            case MessageDef.UPDATE_SUBAPP:
                {
                    ObjectMessage message = msg as ObjectMessage;
                    InitInstallPacketRes(message.value as PacketVerInfo);
                    break;
                }
            case 6023:
                {
                    ObjectMessage msgo = msg as ObjectMessage;
                    // The new state depends on the info type, and any other type leaves the
                    // resource unchanged. A finished Zipinfo marks its wrapped resource
                    // UseDownloaded. A downloaded PacketInfo becomes UseDownloaded if it is stored
                    // Original, or NeedDecompress if not. Either way, SaveGroup is then called
                    // with the resource's dataid.
                    InfoType type = (msgo.value as InfoBase).type;
                    switch (type)
                    {
                        case InfoType.ZipInfo:
                            {
                                // decompressinfo is the PacketResInfo that CreateDecompressOrder
                                // attached to this Zipinfo, so the state change lands on the
                                // original resource entry.
                                PacketResInfo resinfo = (msgo.value as Zipinfo).decompressinfo as PacketResInfo;
                                resinfo.state = ResState.ResState_UseDownloaded;
                                verLocal.SaveGroup(resinfo.dataid);
                                break;
                            }
                        case InfoType.PacketInfo:
                            {
                                PacketResInfo resinfo = msgo.value as PacketResInfo;
                                if (resinfo.compressType == CompressType.Original)
                                {
                                    resinfo.state = ResState.ResState_UseDownloaded;//如果未加压则直接改状态 
                                   
                                }
                                else
                                {
                                    resinfo.state = ResState.ResState_NeedDecompress;
                                }
                                verLocal.SaveGroup(resinfo.dataid);
                                break;
                            }
                    }
                    break;
                }
            case (ushort)ResMsgID.Res_Delect_App_Order:
                {
                    StringMessage message = msg as StringMessage;
                    // The folder name comes from Config.PlatformPacketid, but removeGroupVerCache
                    // receives the raw message value. The paths are joined by plain concatenation,
                    // so CACHE_PATH and TEMP_PATH must end with a separator. The Exists checks
                    // stop Directory.Delete from throwing on a folder that is not there.
                    string packetid = Config.PlatformPacketid(message.value);
                    if (Directory.Exists(Config.CACHE_PATH + packetid))
                    {
                        Directory.Delete(Config.CACHE_PATH + packetid, true);
                    }
                    if (Directory.Exists(Config.TEMP_PATH + packetid))
                    {
                        Directory.Delete(Config.TEMP_PATH + packetid, true);
                    }
                    verLocal.removeGroupVerCache(message.value);
                    break;
                }
            case 6024:
                {
                    StringMessage message = (msg as StringMessage);
                    verLocal.packetVerInfos.Remove(message.value);
                    break;
                }
        }
        return true;
    }
    private void InitInstallPacketRes(PacketVerInfo info)
    {
        RemoteVersion remoteVer = new RemoteVersion();
        // PKG_INSTALL_BEGIN is sent before RemoteVersion starts gathering the install information.
        SendMsg(new ObjectMessage(ToolMessageHelper.PKG_INSTALL_BEGIN, info));
        remoteVer.InitInstallInfo(info, verLocal, InitInstallPacketResFinish);
    }
    private void PacketResCheckUpdate(PacketVerInfo info)
    {
        RemoteVersion remoteVer = new RemoteVersion();
        remoteVer.BeginCheckUpdate(info, verLocal, PacketCheckUpdateFinish);
    }
    private void PacketResInitFinish(PacketVerInfo verinfo)
    {
        HandleVerinfo(verinfo);
    }

    private void HandleVerinfo(PacketVerInfo verinfo)
    {
        OrderBase orderBase = null;
        // New and updated resources are merged into one download list; for example, 2 new and 1
        // updated give a download order of 3 infos. The pending-decompress list is used only when
        // nothing needs downloading, and if both lists are empty the method returns without
        // sending anything.
        List<PacketResInfo> downResinfoList = verinfo.getNeedDownResinfos();
        List<PacketResInfo> decompressInfoList = verinfo.getPendingDecompressResinfos();
        List<PacketResInfo> updateInfoList = verinfo.getNeedUpdateResinfos();
        downResinfoList.AddRange(updateInfoList);
        string packetid = verinfo.packetid;
        if (downResinfoList.Count > 0)
        {
            var downorder=CreateResDownOrder(downResinfoList);
            // Only the compressed entries of the download list become Zipinfos. A null result
            // means nothing is compressed, so the config reload follows the download directly.
            var decorder = CreateDecompressOrder(downorder.CreatorID, downResinfoList);
            // This overrides the true that CreateResDownOrder set, so the download order does not
            // start on its own.
            downorder.autoStartTask = false;
            downorder.autoAssignTask = true;
            if (decorder != null)
            {
                downorder.next = decorder;
                // PKG_INSTALL_SUCCESS is added only when a decompress step follows. In both
                // branches the chain ends in a config load that carries PKG_UPDATE_SUCCESS.
                downorder.OrderFinishTargetMsgID.Add(ToolMessageHelper.PKG_INSTALL_SUCCESS);
            }
            else
            {
                ResLoadOrder reslod = CreatePacketConfigLoadOrder(downorder.CreatorID);
                reslod.OrderFinishTargetMsgID.Add(ToolMessageHelper.PKG_UPDATE_SUCCESS);
                downorder.next = reslod;
            }
            orderBase = downorder;
        }
        else if (decompressInfoList.Count > 0)
        {
            // CreateDecompressOrder returns null when none of these infos is compressed. orderBase
            // then stays null, and the check below keeps anything from being sent.
            DecompressOrder order = CreateDecompressOrder(packetid, decompressInfoList);
            orderBase = order;
        }
        else
        {
            return;
        }
        if (orderBase != null)
        {
            ObjectMessage msg = new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, orderBase);
            SendMsg(msg);
        }
    }
    /// <summary>
    /// Builds the same chain as the download path of HandleVerinfo, but it also sends
    /// PKG_DEL_SUCCESS with the download order just before the CREATE_FILE_DOWNLOAD_ORDER message.
    /// A null or empty list ends here after a log line.
    /// </summary>
    private void PacketCheckUpdateFinish(List<PacketResInfo> resinfos)
    {
        if (resinfos == null || resinfos.Count <= 0)
        {
            Debug.Log("resinfos count is 0");
            return;
        }
        var downorder=CreateResDownOrder(resinfos);
        downorder.autoAssignTask = true;
        downorder.autoStartTask = false;
        var decorder = CreateDecompressOrder(downorder.CreatorID, resinfos);
        if (decorder != null)
        {
            downorder.OrderFinishTargetMsgID.Add(ToolMessageHelper.PKG_INSTALL_SUCCESS);
            downorder.next = decorder;
        }
        else
        {
            ResLoadOrder reslod = CreatePacketConfigLoadOrder(downorder.CreatorID);
            reslod.OrderFinishTargetMsgID.Add(ToolMessageHelper.PKG_UPDATE_SUCCESS);
            downorder.next = reslod;
        }
        ObjectMessage msg = new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, downorder);
        SendMsg(new ObjectMessage(ToolMessageHelper.PKG_DEL_SUCCESS,downorder));
        SendMsg(msg);
    }
    private void InitInstallPacketResFinish(List<PacketResInfo> resinfos)
    {
        if (resinfos == null || resinfos.Count <= 0)
        {
            Debug.Log("resinfos count is 0");
            return;
        }
        var downorder=CreateResDownOrder(resinfos);
        // Unlike the update path, autoStartTask keeps the true set by CreateResDownOrder, and no
        // PKG_DEL_SUCCESS is sent.
        downorder.autoAssignTask = true;
        var decorder = CreateDecompressOrder(downorder.CreatorID, resinfos);
        if (decorder != null)
        {
            downorder.OrderFinishTargetMsgID.Add(ToolMessageHelper.PKG_INSTALL_SUCCESS);
            downorder.next = decorder;
        }
        else
        {
            ResLoadOrder reslod = CreatePacketConfigLoadOrder(downorder.CreatorID);
            reslod.OrderFinishTargetMsgID.Add(ToolMessageHelper.PKG_UPDATE_SUCCESS);
            downorder.next = reslod;
        }
        ObjectMessage msg = new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, downorder);
        SendMsg(msg);
    }

    #region
    private PacketResDownloadOrder CreateResDownOrder(List<PacketResInfo> resinfos)
    {
        // An empty list is only logged, and resinfos[0] then throws ArgumentOutOfRangeException;
        // the callers in this class check Count first. A null list skips the log and throws at
        // resinfos.Count.
        if (resinfos != null && resinfos.Count <= 0)
        {
            Debug.Log("resinfos count is 0");
        }
        PacketResDownloadOrder reorder = new PacketResDownloadOrder();
        reorder.needsave = true;
        reorder.autoStartTask = true;
        for (ushort i = 0; i < resinfos.Count; i++)
        {
            PacketResInfo resinfo = resinfos[i];
            if (!resinfo.url.Contains("http://") && !resinfo.url.Contains("https://"))
            {
                resinfo.taskType = TaskType.WWWDownTask;
            }
            reorder.needhandleRes.Add(resinfo);
        }
        // The first resource's dataid names the whole order. That order's CreatorID is then reused
        // for the decompress and config orders chained after it.
        string dataid = resinfos[0].dataid;
        Debug.Log("res install" + dataid);
        reorder.CreatorID = dataid;
        reorder.updateOrderTargetMsgID.Add(6023);
        return reorder;
    }


    private DecompressOrder CreateDecompressOrder(string creatorid, List<PacketResInfo> resinfos)
    {
        DecompressOrder order = new DecompressOrder();
        order.CreatorID =  creatorid ;
        for (ushort i = 0; i < resinfos.Count; i++)
        {
            PacketResInfo resinfo = resinfos[i];
            InfoType infotype = resinfo.type;
            if (resinfo.compressType != CompressType.Original)
            {
                // The Zipinfo reads from the resource's tmppath and writes under CACHE_PATH, and
                // its tag has the resource's tag appended.
                Zipinfo zipinfo = new Zipinfo(resinfo.compressType, resinfo.tmppath,Config.CACHE_PATH);//先写缓存。然后拷贝覆盖
                zipinfo.Tag += resinfo.Tag;
                zipinfo.decompressinfo = resinfo;
                order.needhandleRes.Add(zipinfo);
            }
        }
        order.updateOrderTargetMsgID.Add(6023);
        // Only a non-empty order gets the config reload chained after it. Otherwise null is
        // returned, and the 6023 entry added above is dropped with the unused order.
        if (order.needhandleRes.Count > 0)
        {
            ResLoadOrder reslod = CreatePacketConfigLoadOrder(order.CreatorID);
            reslod.OrderFinishTargetMsgID.Add(ToolMessageHelper.PKG_UPDATE_SUCCESS);
            order.next = reslod;
            return order;
        }
        return null;
    }
  
    private ResLoadOrder CreatePacketConfigLoadOrder(string packetid)
    {
        // Every call builds a new order, so each chain gets its own config reload tail. It
        // announces PACKET_CONTENT_RECEIVE on finish and carries the @packetconfig marker on both
        // the info and the order.
        ResLoadOrder reslod = new ResLoadOrder();
        ResloadInfo configinfo = new ResloadInfo();
        configinfo.path = Config.packetidToConfigPath(packetid);
        configinfo.resname = packetid;
        configinfo.type = InfoType.TextInfo;
        configinfo.Tag += "@packetconfig";
        reslod.needhandleRes.Add(configinfo);
        reslod.CreatorID = packetid;
        reslod.autoStartTask = true;
        reslod.autoAssignTask = true;
        reslod.tag += "@packetconfig";
        reslod.needsave = false;
        reslod.OrderFinishTargetMsgID.Add(ToolMessageHelper.PACKET_CONTENT_RECEIVE);
        return reslod;
    }
    #endregion

}
