using ObdaZa;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ApplicationResCtrl : ResourceController
{

    private void Awake()
    {
        msgids = new ushort[] {  6028, 6029, 6030, 6031 };
        RegisterSelf(this, msgids);
        ConvertInstance();
    }

    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case 6029:
                {
                    OrderMessage message = msg as OrderMessage;
                    ResLoadOrder iolo = CreateAppConfigLoadOrder(message.creatorID);
                    iolo.OrderFinishTargetMsgID.AddRange(message.orderfinishMsgID);
                    SendMsg(new ObjectMessage(18024, iolo));
                    break;
                }
            case 6030:
                {
                    OrderMessage message = msg as OrderMessage;
                    ResLoadOrder sillo = CreateAppSceneLoadOrder(message.creatorID);
                    ResLoadOrder xlualo = null;
                    if (File.Exists(Config.appidToHotfixFile(message.creatorID)))
                    {
                        xlualo = CreateAppXluaBundleLoadOrder(message.creatorID);
                        sillo.next = xlualo;
                    }
                    sillo.OrderFinishTargetMsgID.AddRange(message.orderfinishMsgID);
                    SendMsg(new ObjectMessage(18024, sillo));
                    break;
                }
            case 6028:
                {


                    OrderMessage message = msg as OrderMessage;
              
                    ResLoadOrder lua = CreateAppXluaBundleLoadOrder(message.creatorID);
                    lua.OrderFinishTargetMsgID.AddRange(message.orderfinishMsgID);
                    SendMsg(new ObjectMessage(18024, lua));
                    break
                    ;
                }
            case 6031:
                {
                    AppDataBean Bean = (msg as ObjectMessage).value as AppDataBean;
                    CreateInstallAppResDownOrder(Bean);
                    break;
                }
        }
        return true;
    }
    /// <summary>
    /// 创建配置文件下载订单
    /// </summary>
    /// <param name="packetid"></param>
    /// <returns></returns>
    private ResLoadOrder CreateAppConfigLoadOrder(string packetid)
    {
        ResLoadOrder reslod = new ResLoadOrder();
        ResloadInfo verinfo = new ResloadInfo();
        verinfo.path = Config.packetidToConfigPath(packetid);
        verinfo.resname = packetid;
        verinfo.type = InfoType.TextInfo;
        verinfo.Tag += "@appresconfig";
        reslod.needhandleRes.Add(verinfo);
        reslod.CreatorID = packetid;
        reslod.autoStartTask = true;
        reslod.autoAssignTask = true;
        reslod.tag += "@appresconfig";
        reslod.needsave = false;
        reslod.OrderFinishTargetMsgID.Add(18020);
        return reslod;
    }
    /// <summary>
    /// 创建xlua下载订单
    /// </summary>
    /// <param name="packetid"></param>
    /// <returns></returns>
    private ResLoadOrder CreateAppXluaBundleLoadOrder(string packetid)
    {
        ResLoadOrder Reslod = new ResLoadOrder();
        string Scenepath = Config.appidToHotfixFile(packetid);
        if (File.Exists(Scenepath))
        {
            XluaLoadInfo Xlualod = new XluaLoadInfo();
            Xlualod.path = Scenepath;
            Xlualod.resname = ("xlua.bundle");
            Xlualod.dataid = packetid + "&xlua";
            Xlualod.type = InfoType.ABInfo;
            Xlualod.Tag += "@apphotfix";
            Reslod.needhandleRes.Add(Xlualod);
        }
        Reslod.CreatorID = (packetid);
        Reslod.tag += "@xlua";
        Reslod.autoStartTask = true;
        Reslod.autoAssignTask = true;
        Reslod.needsave = false;
        Reslod.OrderFinishTargetMsgID.Add(30003);
        return Reslod;
    }
    /// <summary>
    /// 创建场景下载订单
    /// </summary>
    /// <param name="packetid"></param>
    /// <returns></returns>
    public ResLoadOrder CreateAppSceneLoadOrder(string packetid)
    {
        ResLoadOrder Reslod = new ResLoadOrder();
        ResloadInfo Sillod = new ResloadInfo();

        Sillod.path = (Config.appidToSceneFile(packetid));
        Sillod.taskType = (TaskType.WWWLoadTask);
        Sillod.type = (InfoType.ABInfo);
        Sillod.dataid = packetid + "&scene";
        Sillod.resname = packetid;
        Sillod.Tag += "@app@scene";
        Reslod.CreatorID = (packetid);
        Reslod.needhandleRes.Add(Sillod);
        Reslod.autoStartTask = true;
        Reslod.autoAssignTask = true;
        Reslod.needsave = false;
        return Reslod;
    }

    #region 在线获取型

    #region 创建信息下载订单

    private DownloadOrderBase CreateInstallAppResDownOrder(AppDataBean bean)
    {
        Debug.Log("CreateInstallAppResDownOrder = " + bean.Packetid);
        PacketVerInfo verinfo = new PacketVerInfo(bean.Packetid);
        verinfo.Rooturl = bean.Url;
        verinfo.Tag += "@app";
        verinfo.packetid = bean.Packetid;
        if (!bean.Url.Contains("http://") && !bean.Url.Contains("https://"))
        {
            verinfo.Rooturl = bean.Url;
            verinfo.taskType = TaskType.WWWDownTask;
        }
        DownloadOrderBase resorder = new DownloadOrderBase();
        resorder.autoStartTask = true;
        resorder.needhandleRes.Add(verinfo);
        resorder.CreatorID = bean.Packetid;
        resorder.autoAssignTask = true;
        resorder.updateOrderTargetMsgID.Add(6020);
        Debug.Log("addPreprocessOrder = " + verinfo.url);
        ObjectMessage msg = new ObjectMessage(18024, resorder);
        SendMsg(msg);
        return resorder;
    }
    #endregion

    #region 创建子应用配置流下载订单
    private StreamDataOrder CreateAppConfigdataOrder(AppDataBean bean)
    {
        Debug.Log("CreateSubAppConfigdataOrder");
        StreamDataOrder subsdo = new StreamDataOrder();
        subsdo.CreatorID = bean.Packetid;
        SubAppConfigInfo wgoreq = new SubAppConfigInfo();
        wgoreq.url = (bean.Url + "/" + Config.packetidToConfig(bean.Packetid) + "/appinfo.txt");
        wgoreq.resname = ("appinfo.txt");
        wgoreq.dataid = bean.Packetid;
        wgoreq.Tag += "@config@" + (bean.Packetid);
        wgoreq.type = (InfoType.TextInfo);
        wgoreq.taskType = (TaskType.StreamDataTask);
        wgoreq.isCookiesEnable = true;

        ResloadInfo wtreq = new ResloadInfo();
        wtreq.url = (bean.Url + "/" + Config.packetidToConfig(bean.Packetid) + "/appicon.png");
        wtreq.resname = ("appicon.png");
        wtreq.dataid = bean.Packetid;
        wtreq.Tag += "@texture@" + (bean.Packetid);
        wtreq.type = (InfoType.TextureInfo);
        wtreq.taskType = (TaskType.StreamDataTask);
        wtreq.isCookiesEnable = true;
        SubAppReleaseInfo wgoreqre = new SubAppReleaseInfo();
        wgoreqre.url = (bean.Url + "/" + Config.packetidToConfig(bean.Packetid) + "/releaseinfo.txt");
        wgoreqre.dataid = bean.Packetid;
        wgoreqre.resname = ("releaseinfo.txt");
        wgoreqre.Tag += "@release@" + (bean.Packetid);
        wgoreqre.type = (InfoType.TextInfo);
        wgoreqre.taskType = (TaskType.StreamDataTask);
        wgoreqre.isCookiesEnable = true;
        ResloadInfo wg2oreq = new ResloadInfo();
        wg2oreq.url = (bean.Url + "/" + Config.packetidToConfig(bean.Packetid) + "/readme.txt");
        wg2oreq.resname = ("readme.txt");
        wg2oreq.dataid = bean.Packetid;
        wg2oreq.Tag += "@readme@" + (bean.Packetid);
        wg2oreq.type = (InfoType.TextInfo);
        wg2oreq.taskType = (TaskType.StreamDataTask);
        wg2oreq.isCookiesEnable = true;

        subsdo.needhandleRes.Add(wg2oreq);
        subsdo.needhandleRes.Add(wgoreq);
        subsdo.needhandleRes.Add(wtreq);
        subsdo.needhandleRes.Add(wgoreqre);
        subsdo.autoStartTask = true;
        subsdo.autoAssignTask = true;
        subsdo.updateOrderTargetMsgID.Add(18086);
        ObjectMessage msg = new ObjectMessage(18024, subsdo);
        SendMsg(msg);
        return subsdo;
    }
    #endregion

    #region 创建子应用配置流加载订单
    private ResLoadOrder CreateAppConfigLoadOrder(AppDataBean bean)
    {
        Debug.Log("CreateSubAppConfigdataOrder");
        ResLoadOrder subsdo = new ResLoadOrder();
        subsdo.CreatorID = bean.Packetid + "@info";
        subsdo.autoStartTask = true;
        subsdo.needsave = false;
        SubAppConfigInfo wgoreq = new SubAppConfigInfo();
        wgoreq.path = Path.Combine(bean.Url, Config.packetidToConfig(bean.Packetid) + "/appinfo.txt");
        Debug.Log(wgoreq.path);
        wgoreq.dataid = bean.Packetid;
        wgoreq.Tag += "@config@" + bean.Packetid;
        wgoreq.type = InfoType.TextInfo;
        wgoreq.taskType = TaskType.WWWLoadTask;
        SubAppConfigInfo wtreq = new SubAppConfigInfo();
        wtreq.path = Path.Combine(bean.Url, Config.packetidToConfig(bean.Packetid) + "/appicon.png");
        wtreq.dataid = bean.Packetid;
        wtreq.Tag += "@texture@" + bean.Packetid;
        wtreq.type = InfoType.TextureInfo;
        wtreq.taskType = TaskType.WWWLoadTask;
        SubAppReleaseInfo wgoreqre = new SubAppReleaseInfo();
        wgoreqre.path = Path.Combine(bean.Url, Config.packetidToConfig(bean.Packetid) + "/releaseinfo.txt");
        wgoreqre.dataid = bean.Packetid;
        wgoreqre.Tag += "@release@" + bean.Packetid;
        wgoreqre.type = InfoType.TextInfo;
        wgoreqre.taskType = TaskType.WWWLoadTask;
        ResloadInfo wg2oreq = new ResloadInfo();
        wg2oreq.path = Path.Combine(bean.Url, Config.packetidToConfig(bean.Packetid) + "/readme.txt");
        wg2oreq.dataid = bean.Packetid;
        wg2oreq.Tag += "@readme@" + bean.Packetid;
        wg2oreq.type = InfoType.TextInfo;
        wg2oreq.taskType = TaskType.WWWLoadTask;

        subsdo.needhandleRes.Add(wg2oreq);
        subsdo.needhandleRes.Add(wgoreqre);
        subsdo.needhandleRes.Add(wgoreq);
        subsdo.needhandleRes.Add(wtreq);
        subsdo.updateOrderTargetMsgID.Add(18086);
        subsdo.autoAssignTask = true;
        subsdo.autoStartTask = true;
        ObjectMessage msg = new ObjectMessage(18024, subsdo);
        SendMsg(msg);
        return subsdo;
    }

    #endregion

    #endregion
}
