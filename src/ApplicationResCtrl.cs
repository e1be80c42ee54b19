/*
 * Builds load and download orders for an app identified by a packet id, in response to bus
 * messages, and hands each order on by sending it in a CREATE_FILE_DOWNLOAD_ORDER message rather
 * than running it here. Awake registers the ids this instance handles. HandleMessage maps each id
 * to one order builder and appends the requester's finish ids to the order it gets back. Orders
 * are chained through their next field: a scene load is followed by a hotfix bundle load only when
 * the hotfix file is already on disk. The AppDataBean builders send their own orders before
 * returning them.
 */
using ObdaZa;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ApplicationResCtrl : ResourceController
{

    private void Awake()
    {
        // msgids has to be filled before it is passed to RegisterSelf on the next line, because
        // the call receives the array reference held at that moment.
        msgids = new ushort[] {  6028, 6029, msgIDDefine.LoadResPacket, 6031 };
        RegisterSelf(this, msgids);
        ConvertInstance();
    }

    /// <summary>
    /// Every case breaks out to the single return, so the result is true for any id, including ids
    /// with no case. The messages are cast with as, so a message of another type becomes null and
    /// the member access that follows throws NullReferenceException.
    /// </summary>
    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case 6029:
                {
                    OrderMessage message = msg as OrderMessage;
                    ResLoadOrder configOrder = CreateAppConfigLoadOrder(message.creatorID);
                    // The builder has already put PACKET_CONTENT_RECEIVE in this list, so the
                    // finish list holds that id first and then the requester's ids.
                    configOrder.OrderFinishTargetMsgID.AddRange(message.orderfinishMsgID);
                    SendMsg(new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, configOrder));
                    break;
                }
            case msgIDDefine.LoadResPacket:
                {
                    OrderMessage message = msg as OrderMessage;
                    ResLoadOrder sceneOrder = CreateAppSceneLoadOrder(message.creatorID);
                    ResLoadOrder xluaOrder = null;
                    // CreateAppXluaBundleLoadOrder repeats this file check. Testing here as well
                    // leaves sceneOrder.next null when no hotfix file exists, so only the scene
                    // load is sent.
                    if (File.Exists(Config.appidToHotfixFile(message.creatorID)))
                    {
                        xluaOrder = CreateAppXluaBundleLoadOrder(message.creatorID);
                        sceneOrder.next = xluaOrder;
                    }
                    // The requester's finish ids go on the scene order at the head of the chain.
                    // The chained xlua order keeps only the 30003 entry that its builder adds.
                    sceneOrder.OrderFinishTargetMsgID.AddRange(message.orderfinishMsgID);
                    SendMsg(new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, sceneOrder));
                    break;
                }
            case 6028:
                {


                    OrderMessage message = msg as OrderMessage;
              
                    // This branch does not check that the hotfix file exists. If it is missing,
                    // the builder returns an order whose needhandleRes list is empty, and that
                    // order is still sent.
                    ResLoadOrder lua = CreateAppXluaBundleLoadOrder(message.creatorID);
                    lua.OrderFinishTargetMsgID.AddRange(message.orderfinishMsgID);
                    SendMsg(new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, lua));
                    break
                    ;
                }
            case 6031:
                {
                    // A value that is not an AppDataBean gives null here, and
                    // CreateInstallAppResDownOrder reads bean.Packetid first. The returned order
                    // is ignored because the builder has already sent it.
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
        // The @appresconfig marker is appended with += to both the info's Tag and the order's tag,
        // so it is added after whatever text those fields held when they were created.
        ResLoadOrder order = new ResLoadOrder();
        ResloadInfo configInfo = new ResloadInfo();
        configInfo.path = Config.packetidToConfigPath(packetid);
        configInfo.resname = packetid;
        configInfo.type = InfoType.TextInfo;
        configInfo.Tag += "@appresconfig";
        order.needhandleRes.Add(configInfo);
        order.CreatorID = packetid;
        order.autoStartTask = true;
        order.autoAssignTask = true;
        order.tag += "@appresconfig";
        order.needsave = false;
        order.OrderFinishTargetMsgID.Add(ToolMessageHelper.PACKET_CONTENT_RECEIVE);
        return order;
    }
    /// <summary>
    /// 创建xlua下载订单
    /// </summary>
    /// <param name="packetid"></param>
    /// <returns></returns>
    private ResLoadOrder CreateAppXluaBundleLoadOrder(string packetid)
    {
        ResLoadOrder order = new ResLoadOrder();
        string hotfixPath = Config.appidToHotfixFile(packetid);
        if (File.Exists(hotfixPath))
        {
            XluaLoadInfo xluaInfo = new XluaLoadInfo();
            xluaInfo.path = hotfixPath;
            xluaInfo.resname = ("xlua.bundle");
            // dataid is the packet id plus "&xlua"; for example "p1" becomes "p1&xlua". The scene
            // builder uses "&scene", so the two bundles of one app get different dataids.
            xluaInfo.dataid = packetid + "&xlua";
            xluaInfo.type = InfoType.ABInfo;
            xluaInfo.Tag += "@apphotfix";
            order.needhandleRes.Add(xluaInfo);
        }
        order.CreatorID = (packetid);
        order.tag += "@xlua";
        order.autoStartTask = true;
        order.autoAssignTask = true;
        order.needsave = false;
        // This order finishes with the literal id 30003. The requester's finish ids are appended
        // after it by the 6028 branch of HandleMessage.
        order.OrderFinishTargetMsgID.Add(30003);
        return order;
    }
    /// <summary>
    /// 创建场景下载订单
    /// </summary>
    /// <param name="packetid"></param>
    /// <returns></returns>
    public ResLoadOrder CreateAppSceneLoadOrder(string packetid)
    {
        ResLoadOrder order = new ResLoadOrder();
        ResloadInfo sceneInfo = new ResloadInfo();

        sceneInfo.path = (Config.appidToSceneFile(packetid));
        // Only the scene info sets taskType explicitly here; the config and xlua infos keep
        // whatever task type their constructors give them.
        sceneInfo.taskType = (TaskType.WWWLoadTask);
        sceneInfo.type = (InfoType.ABInfo);
        sceneInfo.dataid = packetid + "&scene";
        sceneInfo.resname = packetid;
        sceneInfo.Tag += "@app@scene";
        // This builder adds no finish ids. The only finish ids on a scene order are the ones
        // HandleMessage copies from the requester.
        order.CreatorID = (packetid);
        order.needhandleRes.Add(sceneInfo);
        order.autoStartTask = true;
        order.autoAssignTask = true;
        order.needsave = false;
        return order;
    }

    #region 在线获取型

    #region 创建信息下载订单

    private DownloadOrderBase CreateInstallAppResDownOrder(AppDataBean bean)
    {
        // The order is sent from inside this method before it is returned, so callers must not
        // send it again.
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
        // This order reports progress to 6020 through updateOrderTargetMsgID and carries no finish
        // ids.
        resorder.updateOrderTargetMsgID.Add(6020);
        Debug.Log("addPreprocessOrder = " + verinfo.url);
        SendMsg(new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, resorder));
        return resorder;
    }
    #endregion

    #region 创建子应用配置流下载订单
    private StreamDataOrder CreateAppConfigdataOrder(AppDataBean bean)
    {
        Debug.Log("CreateSubAppConfigdataOrder");
        StreamDataOrder order = new StreamDataOrder();
        order.CreatorID = bean.Packetid;
        SubAppConfigInfo appinfoRes = new SubAppConfigInfo();
        appinfoRes.url = (bean.Url + "/" + Config.packetidToConfig(bean.Packetid) + "/appinfo.txt");
        appinfoRes.resname = ("appinfo.txt");
        appinfoRes.dataid = bean.Packetid;
        appinfoRes.Tag += "@config@" + (bean.Packetid);
        appinfoRes.type = (InfoType.TextInfo);
        appinfoRes.taskType = (TaskType.StreamDataTask);
        // Cookies are enabled on each of the four stream infos.
        appinfoRes.isCookiesEnable = true;

        ResloadInfo iconRes = new ResloadInfo();
        iconRes.url = (bean.Url + "/" + Config.packetidToConfig(bean.Packetid) + "/appicon.png");
        iconRes.resname = ("appicon.png");
        iconRes.dataid = bean.Packetid;
        iconRes.Tag += "@texture@" + (bean.Packetid);
        iconRes.type = (InfoType.TextureInfo);
        iconRes.taskType = (TaskType.StreamDataTask);
        iconRes.isCookiesEnable = true;
        SubAppReleaseInfo releaseRes = new SubAppReleaseInfo();
        releaseRes.url = (bean.Url + "/" + Config.packetidToConfig(bean.Packetid) + "/releaseinfo.txt");
        releaseRes.dataid = bean.Packetid;
        releaseRes.resname = ("releaseinfo.txt");
        releaseRes.Tag += "@release@" + (bean.Packetid);
        releaseRes.type = (InfoType.TextInfo);
        releaseRes.taskType = (TaskType.StreamDataTask);
        releaseRes.isCookiesEnable = true;
        ResloadInfo readmeRes = new ResloadInfo();
        readmeRes.url = (bean.Url + "/" + Config.packetidToConfig(bean.Packetid) + "/readme.txt");
        readmeRes.resname = ("readme.txt");
        readmeRes.dataid = bean.Packetid;
        readmeRes.Tag += "@readme@" + (bean.Packetid);
        readmeRes.type = (InfoType.TextInfo);
        readmeRes.taskType = (TaskType.StreamDataTask);
        readmeRes.isCookiesEnable = true;

        // The four infos are queued in the order readme, appinfo, icon, release. The load variant
        // below queues them in a different order.
        order.needhandleRes.Add(readmeRes);
        order.needhandleRes.Add(appinfoRes);
        order.needhandleRes.Add(iconRes);
        order.needhandleRes.Add(releaseRes);
        order.autoStartTask = true;
        order.autoAssignTask = true;
        // Progress goes to 18086, the same id the local-load variant below reports to.
        order.updateOrderTargetMsgID.Add(18086);
        SendMsg(new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, order));
        return order;
    }
    #endregion

    #region 创建子应用配置流加载订单
    private ResLoadOrder CreateAppConfigLoadOrder(AppDataBean bean)
    {
        Debug.Log("CreateSubAppConfigdataOrder");
        ResLoadOrder order = new ResLoadOrder();
        order.CreatorID = bean.Packetid + "@info";
        order.autoStartTask = true;
        order.needsave = false;
        SubAppConfigInfo appinfoRes = new SubAppConfigInfo();
        // The config folder and the file name are joined with a literal "/" before Path.Combine
        // adds the base path. The result can therefore mix separators on platforms that use "\".
        appinfoRes.path = Path.Combine(bean.Url, Config.packetidToConfig(bean.Packetid) + "/appinfo.txt");
        Debug.Log(appinfoRes.path);
        appinfoRes.dataid = bean.Packetid;
        appinfoRes.Tag += "@config@" + bean.Packetid;
        appinfoRes.type = InfoType.TextInfo;
        appinfoRes.taskType = TaskType.WWWLoadTask;
        SubAppConfigInfo iconRes = new SubAppConfigInfo();
        iconRes.path = Path.Combine(bean.Url, Config.packetidToConfig(bean.Packetid) + "/appicon.png");
        iconRes.dataid = bean.Packetid;
        iconRes.Tag += "@texture@" + bean.Packetid;
        iconRes.type = InfoType.TextureInfo;
        iconRes.taskType = TaskType.WWWLoadTask;
        SubAppReleaseInfo releaseRes = new SubAppReleaseInfo();
        releaseRes.path = Path.Combine(bean.Url, Config.packetidToConfig(bean.Packetid) + "/releaseinfo.txt");
        releaseRes.dataid = bean.Packetid;
        releaseRes.Tag += "@release@" + bean.Packetid;
        releaseRes.type = InfoType.TextInfo;
        releaseRes.taskType = TaskType.WWWLoadTask;
        ResloadInfo readmeRes = new ResloadInfo();
        readmeRes.path = Path.Combine(bean.Url, Config.packetidToConfig(bean.Packetid) + "/readme.txt");
        readmeRes.dataid = bean.Packetid;
        readmeRes.Tag += "@readme@" + bean.Packetid;
        readmeRes.type = InfoType.TextInfo;
        readmeRes.taskType = TaskType.WWWLoadTask;

        order.needhandleRes.Add(readmeRes);
        order.needhandleRes.Add(releaseRes);
        order.needhandleRes.Add(appinfoRes);
        order.needhandleRes.Add(iconRes);
        order.updateOrderTargetMsgID.Add(18086);
        order.autoAssignTask = true;
        order.autoStartTask = true;
        SendMsg(new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, order));
        return order;
    }

    #endregion

    #endregion
}
