/*
 * Builds resource orders for sub-apps and sends each one out under ORDER_PREPROCESS. Requests
 * carrying an OrderMessage (config, scene or xlua bundle) get a ResLoadOrder keyed by the
 * message's creatorID, with the caller's finish IDs appended to the order's own. Requests carrying
 * a SubAppBean either fetch the sub-app's readme, appinfo, icon and release files, or create a
 * download order for its package. The builders taking a string only return their order and leave
 * sending to HandleMessage. The builders taking a SubAppBean send their order themselves. Every
 * order built here sets autoStartTask and autoAssignTask.
 */
using ObdaZa;
using System;
using System.IO;
using UnityEngine;

public class SubAppResCtrl : ResourceController
{
    /// <summary>
    /// Every order this class builds is sent under this ID, and this class does not subscribe to
    /// it.
    /// </summary>
    const ushort ORDER_PREPROCESS = 18024;

    // Use this for initialization
    void Awake()
    {

        msgids = new ushort[] {

            MessageDef.SUBAPP_CTRL_LOADXLUAB,
            MessageDef.SUBAPP_CTRL_LOADAB,
            MessageDef.SUBAPP_CTRL_LOADSCENE,
            MessageDef.SUBAPP_CTRL_CREATEINSTALL,
            MessageDef.SUBAPP_CTRL_UPDATEAB,

        };


        RegisterSelf(this, msgids);

        ConvertInstance();



    }


    public override bool HandleMessage(MessageBase msg)
    {


        switch (msg.msgID)
        {
            case MessageDef.SUBAPP_CTRL_LOADAB:
                {
                    OrderMessage ordermsg = msg as OrderMessage;
                    ResLoadOrder orderconfigload = CreateSubAppConfigLoadOrder(ordermsg.creatorID);
                    // The caller's IDs are appended after SUBAPP_CTRL_FINISHCONFIG, which the
                    // builder already added, so both are notified when the order finishes.
                    orderconfigload.OrderFinishTargetMsgID.AddRange(ordermsg.orderfinishMsgID);
                    SendMsg(new ObjectMessage(ORDER_PREPROCESS, orderconfigload));

                } break;


            case MessageDef.SUBAPP_CTRL_LOADSCENE:
                {
                    OrderMessage ordermsg = msg as OrderMessage;
                    ResLoadOrder sceneorder = CreateSubAppSceneLoadOrder(ordermsg.creatorID);
                    ResLoadOrder ordersubappxluaab = null;
                    // The xlua order is built only when the sub-app's hotfix file exists. It is
                    // then chained as next of the scene order and sent inside it, and otherwise
                    // the scene order goes out alone.
                    if (File.Exists(Config.appidToHotfixFile(ordermsg.creatorID)))
                    {
                        ordersubappxluaab = CreateSubAppXluaBundleLoadOrder(ordermsg.creatorID);
                        sceneorder.next = ordersubappxluaab;
                    }


                    // The caller's finish IDs go only on the scene order. A chained xlua order
                    // keeps just SUBAPP_CTRL_FINISHXLUAB.
                    sceneorder.OrderFinishTargetMsgID.AddRange(ordermsg.orderfinishMsgID);
                    SendMsg(new ObjectMessage(ORDER_PREPROCESS, sceneorder));

                } break;
            
         
            case MessageDef.SUBAPP_CTRL_LOADXLUAB:
                {

                    OrderMessage loadxluamsg = msg as OrderMessage;
                    ResLoadOrder ordersubappxluaab = CreateSubAppXluaBundleLoadOrder(loadxluamsg.creatorID);
                    // This path has no existence check of its own, and it relies on the builder's
                    // check.
                    ordersubappxluaab.OrderFinishTargetMsgID.AddRange(loadxluamsg.orderfinishMsgID);
                    SendMsg(new ObjectMessage(ORDER_PREPROCESS, ordersubappxluaab));
                } break;



            case MessageDef.SUBAPP_CTRL_UPDATEAB:
                {
                    SubAppBean bean = (msg as ObjectMessage).value as SubAppBean;

                    // Tags are tested in order: cloud, then import, then custom. Cloud and import
                    // fetch the files over URLs with a StreamDataOrder, and custom reads them from
                    // paths. A bean with none of these tags gets no order.
                    if (bean.tags.hasType((ushort)SubAppOriginType.cloud))
                    {
                        CreateSubAppConfigdataOrder(bean);
                    }
                    else if (bean.tags.hasType((ushort)SubAppOriginType.import))
                    {
                        CreateSubAppConfigdataOrder(bean);
                    }
                    else if (bean.tags.hasType((ushort)SubAppOriginType.custom))
                    {
                        CreateSubAppConfigLoadOrder(bean);
                    }

                } break;

            case MessageDef.SUBAPP_CTRL_CREATEINSTALL:
                {
                    SubAppBean bean = (msg as ObjectMessage).value as SubAppBean;

                    // The returned order is discarded here because the builder has already sent
                    // it.
                    CreateInstallSubAppResDownOrder(bean);
                }break;



           

        }

        return true;
    }


    ResLoadOrder CreateSubAppConfigLoadOrder(string appid)
    {
        
        ResLoadOrder configorder = new ResLoadOrder();

        ResloadInfo appcofigInfo = new ResloadInfo();
        // The order holds a single text info for the sub-app's config file. No taskType is set on
        // it here.
        appcofigInfo.path =  Config.packetidToConfigPath(appid);
        appcofigInfo.resname = appid ;
        appcofigInfo.type = InfoType.TextInfo;
        appcofigInfo.Tag += "@sceneconfig";
        configorder.needhandleRes.Add(appcofigInfo);
        // CreatorID is the plain appid, which the order controllers use as the order's key.
        configorder.CreatorID = appid;
        configorder.autoStartTask = true;
        configorder.autoAssignTask = true;
        configorder.tag += "@sceneconfig";
        configorder.needsave = false;
        configorder.OrderFinishTargetMsgID.Add(MessageDef.SUBAPP_CTRL_FINISHCONFIG);


        return configorder;
    }
    ResLoadOrder CreateSubAppXluaBundleLoadOrder(string appid)
    {
        ResLoadOrder orderxluaload = new ResLoadOrder();

        string hotfixfile = Config.appidToHotfixFile(appid);
        // If the hotfix file is missing, the order is still returned, with an empty needhandleRes.
        if (File.Exists(hotfixfile))
        {
            XluaLoadInfo appxluaInfo = new XluaLoadInfo();
            appxluaInfo.path = hotfixfile;
            appxluaInfo.resname = "xlua.bundle";
            // dataid appends "&xlua" to the appid; for appid "a1" that gives "a1&xlua".
            appxluaInfo.dataid = appid + "&xlua";

           
            appxluaInfo.type = InfoType.ABInfo;
            appxluaInfo.Tag += "@scenehotfix";
            orderxluaload.needhandleRes.Add(appxluaInfo);
        }
        orderxluaload.CreatorID = appid;
        orderxluaload.tag += "@xlua";

        orderxluaload.autoStartTask = true;
        orderxluaload.autoAssignTask = true;
        orderxluaload.needsave = false;
        orderxluaload.OrderFinishTargetMsgID.Add(MessageDef.SUBAPP_CTRL_FINISHXLUAB);

        return orderxluaload;
    }

    public ResLoadOrder CreateSubAppSceneLoadOrder(string  appid)
    {
        ResLoadOrder orderload = new ResLoadOrder();

        ResloadInfo assetbundlelodinfo = new ResloadInfo();
        // The scene order has one assetbundle info loaded by WWWLoadTask. Its dataid is appid plus
        // "&scene", and it carries no finish IDs except those the caller appends.
        assetbundlelodinfo.path = Config.appidToSceneFile(appid);
        assetbundlelodinfo.taskType = TaskType.WWWLoadTask;
        assetbundlelodinfo.type = InfoType.ABInfo;
        assetbundlelodinfo.dataid = appid + "&scene";
        assetbundlelodinfo.resname = appid;
        assetbundlelodinfo.Tag += "@subapp@scene";
        orderload.CreatorID = appid;
        orderload.needhandleRes.Add(assetbundlelodinfo);
        orderload.autoStartTask = true;
        orderload.autoAssignTask = true;
        orderload.needsave = false;
        return orderload;
    }

    DownloadOrderBase CreateInstallSubAppResDownOrder(SubAppBean bean)
    {
        
        Debug.Log("CreateInstallSubAppResDownOrder = "+bean.appid);


        PacketVerInfo packetver =  new PacketVerInfo(bean.appid);
        packetver.Rooturl = bean.dlurl;
        packetver.Tag += "@subapp";

        if (!bean.dlurl.Contains("http://") && !bean.dlurl.Contains("https://"))
        {
            packetver.Rooturl = bean.dlurl;
            packetver.taskType = TaskType.WWWDownTask;
        }


        DownloadOrderBase order = new DownloadOrderBase();

        order.autoStartTask = true;
        order.needhandleRes.Add(packetver);
        order.CreatorID = bean.appid;
        order.autoAssignTask = true;
        // Each handled resource is reported under UPDATE_SUBAPP, and no finish ID is added here.
        order.updateOrderTargetMsgID.Add(MessageDef.UPDATE_SUBAPP);
        Debug.Log("addPreprocessOrder = " + packetver.url);
        ObjectMessage addPreprocessOrder = new ObjectMessage(ORDER_PREPROCESS, order);
        SendMsg(addPreprocessOrder);
        return order;

    }


    StreamDataOrder CreateSubAppConfigdataOrder(SubAppBean bean)
    {
        Debug.Log("CreateSubAppConfigdataOrder");
        StreamDataOrder order = new StreamDataOrder();
        order.CreatorID = bean.appid;

        SubAppConfigInfo packetdata = new SubAppConfigInfo();
        // URLs are built by plain concatenation. A dlurl D and config folder C give
        // "D/C/appinfo.txt", and the other three files follow the same pattern.
        packetdata.url = bean.dlurl + "/" + Config.packetidToConfig(bean.appid) + "/appinfo.txt";
        packetdata.resname = "appinfo.txt";
        packetdata.dataid = bean.appid;
        packetdata.Tag += "@config@"+bean.appid;
        packetdata.type = InfoType.TextInfo;
        packetdata.taskType = TaskType.StreamDataTask;
        // All four infos use StreamDataTask with cookies enabled.
        packetdata.isCookiesEnable = true;

        ResloadInfo iconinfo = new ResloadInfo();
        iconinfo.url = bean.dlurl + "/" + Config.packetidToConfig(bean.appid) + "/appicon.png";
        iconinfo.resname = "appicon.png";
        iconinfo.dataid = bean.appid;
        iconinfo.Tag += "@texture@" + bean.appid;
        iconinfo.type = InfoType.TextureInfo;
        iconinfo.taskType = TaskType.StreamDataTask;
        iconinfo.isCookiesEnable = true;


        SubAppReleaseInfo relesedata = new SubAppReleaseInfo();
        relesedata.url = bean.dlurl + "/" + Config.packetidToConfig(bean.appid) + "/releaseinfo.txt";
        relesedata.dataid = bean.appid;
        relesedata.resname = "releaseinfo.txt";
        relesedata.Tag += "@release@" + bean.appid;
        relesedata.type = InfoType.TextInfo;
        relesedata.taskType = TaskType.StreamDataTask;
        relesedata.isCookiesEnable = true;

        ResloadInfo readmeinfo = new ResloadInfo();
        readmeinfo.url = bean.dlurl + "/" + Config.packetidToConfig(bean.appid) + "/readme.txt";
        readmeinfo.resname = "readme.txt";
        readmeinfo.dataid = bean.appid;
        readmeinfo.Tag += "@readme@" + bean.appid;
        readmeinfo.type = InfoType.TextInfo;
        readmeinfo.taskType = TaskType.StreamDataTask;
        readmeinfo.isCookiesEnable = true;

      
        // The resulting needhandleRes order is readme, appinfo, icon, release.
        order.needhandleRes.Add(readmeinfo);
        order.needhandleRes.Add(packetdata);
        order.needhandleRes.Add(iconinfo);
        order.needhandleRes.Add(relesedata);

        order.autoStartTask = true;
        order.autoAssignTask = true;
        // Each finished file is reported under UPDATE_CONFIGDATA.
        order.updateOrderTargetMsgID.Add(MessageDef.UPDATE_CONFIGDATA);
        ObjectMessage addPreprocessOrder = new ObjectMessage(ORDER_PREPROCESS, order);
        SendMsg(addPreprocessOrder);
        return order;       

    }


    ResLoadOrder CreateSubAppConfigLoadOrder(SubAppBean bean)
    {
        Debug.Log("CreateSubAppConfigdataOrder");
        ResLoadOrder order = new ResLoadOrder();
        // The "@info" suffix gives appid "a1" the CreatorID "a1@info", so this order's key differs
        // from the plain appid used by the other orders built here.
        order.CreatorID =  bean.appid+"@info";
        order.autoStartTask = true;
        order.needsave = false;

        SubAppConfigInfo packetdata = new SubAppConfigInfo();
        // Path.Combine joins dlurl with the config folder, and the file name is then attached with
        // "/". Each of the four infos is loaded with WWWLoadTask.
        packetdata.path = Path.Combine(bean.dlurl, Config.packetidToConfig(bean.appid) + "/appinfo.txt");
        Debug.Log(packetdata.path);
        packetdata.dataid = bean.appid;
        packetdata.Tag += "@config@" + bean.appid;
        packetdata.type = InfoType.TextInfo;
        packetdata.taskType = TaskType.WWWLoadTask;

        SubAppConfigInfo iconinfo = new SubAppConfigInfo();
        iconinfo.path = Path.Combine(bean.dlurl, Config.packetidToConfig(bean.appid) + "/appicon.png");
        iconinfo.dataid = bean.appid;
        iconinfo.Tag += "@texture@" + bean.appid;
        iconinfo.type = InfoType.TextureInfo;
        iconinfo.taskType = TaskType.WWWLoadTask;


        SubAppReleaseInfo relesedata = new SubAppReleaseInfo();
        relesedata.path = Path.Combine(bean.dlurl, Config.packetidToConfig(bean.appid) + "/releaseinfo.txt");
        relesedata.dataid = bean.appid;
        relesedata.Tag += "@release@" + bean.appid;
        relesedata.type = InfoType.TextInfo;
        relesedata.taskType = TaskType.WWWLoadTask;

        ResloadInfo readmeinfo = new ResloadInfo();
        readmeinfo.path = Path.Combine(bean.dlurl, Config.packetidToConfig(bean.appid) + "/readme.txt");
        readmeinfo.dataid = bean.appid;
        readmeinfo.Tag += "@readme@" + bean.appid;
        readmeinfo.type = InfoType.TextInfo;
        readmeinfo.taskType = TaskType.WWWLoadTask;

        order.needhandleRes.Add(readmeinfo);
        order.needhandleRes.Add(relesedata);
        order.needhandleRes.Add(packetdata);
        order.needhandleRes.Add(iconinfo);

        // The same UPDATE_CONFIGDATA ID as the stream order is used, so listeners receive per-file
        // results under one message whichever source was used.
        order.updateOrderTargetMsgID.Add(MessageDef.UPDATE_CONFIGDATA);

        order.autoAssignTask = true;
        order.autoStartTask = true;

       
        
        ObjectMessage addPreprocessOrder = new ObjectMessage(ORDER_PREPROCESS, order);
        SendMsg(addPreprocessOrder);
        return order;

    }


}
