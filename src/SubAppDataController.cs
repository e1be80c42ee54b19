/*
 * Maintains the in-memory sub-app catalogue, datas, and fills it from several sources: the local
 * database, the custom, free or login id lists, and imported lists. Each state change is saved
 * back through DBHelper. Every merged bean is broadcast as ADDSUBAPP and has its config requested
 * with SUBAPP_CTRL_UPDATEAB, and UPDATE_CONFIGDATA replies fill in the icon, release, config and
 * readme fields. Install and unpack outcomes move a bean's type between LOCAL, DECOMPRESSING,
 * PENDING and numeric codes. Apps are paused on network loss, on carrier data under a Wi-Fi-only
 * setting, or on an explicit request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObdaZa;
using System;

public class SubAppDataController : ObdaZa.DataControllerBase
{
    /// <summary>
    /// Keyed by appid, which is also the CreatorID of that app's orders: the install and update
    /// success messages look beans up by the order's CreatorID.
    /// </summary>
    Dictionary<string, SubAppBean> datas;
    private void Awake()
    {
        datas = new Dictionary<string, SubAppBean>();
        this.msgids = new ushort[]{
            
            ToolMessageHelper.GET_ALL_LOCAL_PACKET,//insert all
            (ushort)MessageTypeID.ADDSUBAPPPENDING,
            ToolMessageHelper.PKG_TO_DEL,
            18088,//sync send all SubAppBean to  "scrollview"
            18089,//sync send SubAppBean byid 
            (ushort)MessageTypeID.REQUESTSUBAPPS,//subapp prepare data load
            18083,
            MessageDef.UPDATE_CONFIGDATA,//async updatainfo from remote

            18093,
            ToolMessageHelper.PKG_INSTALL_SUCCESS,
            ToolMessageHelper.PKG_UPDATE_SUCCESS,
            18019,


            ToolMessageHelper.NET_UNREACHABLE,// seton pause all; type = 4, nofity all buttom stop edit
            18094,// seton pause all and deletettextures;type = 4, nofity all buttom stop edit

            ToolMessageHelper.SYSTEM_CONFIG_DATA_SWITCH,
            ToolMessageHelper.NET_REACHABLE_WWAN,// mobile data: pause the installs when only Wi-Fi is allowed
            9003,
        };
        RegisterSelf(this, this.msgids);

        ConvertInstance();
    }
    // ==================== 数据控制消息处理方法 ====================

    private ushort[] msgids;
    public override bool HandleMessage(MessageBase msg)
    {
        ushort msgid = msg.msgID;

        switch (msgid)
        {
            case ToolMessageHelper.GET_ALL_LOCAL_PACKET:
                // The whole dictionary is replaced by the database copy, which discards any beans
                // merged earlier.
                datas = DBHelper.GetAppsDic();
                List<SubAppBean> needRemove = new List<SubAppBean>();
                foreach (SubAppBean item in datas.Values)
                {
                    // Each stored app asks for its config by appid. The callback maps the config's
                    // ResStateType tag to a bean type: 303 to LOCAL, DECOMPRESSING to
                    // DECOMPRESSING, PENDINGDOWN to PENDING, 304 to 1, and anything else
                    // unchanged.
                    SendMsg(new EventMessage(ToolMessageHelper.GET_CONTENT_BY_CONFIG, (object[] configdata) =>
                    {
                        PacketResConfig newinfo = configdata[0] as PacketResConfig;
                        if (newinfo != null)
                        {
                            switch (newinfo.Tags.GetOneType(TypeID.ResStateType))
                            {
                                case 303:
                                    item.type = SubAppBean.LOCAL;
                                    break;
                                case Config.Tag.DECOMPRESSING:
                                    item.type = SubAppBean.DECOMPRESSING;
                                    break;
                                case Config.Tag.PENDINGDOWN:
                                    item.type = SubAppBean.PENDING;
                                    break;
                                case 304:
                                    item.type = 1;
                                    break;
                            }
                            // ADDSUBAPP goes out only for apps whose config was found.
                            SendMsg(new ObjectMessage((ushort)MessageTypeID.ADDSUBAPP, item)); //send to all buttom
                        }
                        else
                        {
                            // An app with no config is deleted from the database and queued so
                            // that its in-memory entry can be removed too.
                            needRemove.Add(item);
                            DBHelper.DelApp(item.appid);
                        }
                    }, item.appid));
                    Debug.Log("item type === " + item.type);
                }
                // Removal waits until after the foreach because a Dictionary cannot be changed
                // while its Values are being enumerated.
                for (int i = 0; i < needRemove.Count; i++)
                {
                    datas.Remove(needRemove[i].appid);
                    needRemove[i] = null;
                }
                needRemove.Clear();
                needRemove = null;
                break;
            case (ushort)MessageTypeID.REQUESTSUBAPPS:
                // Reads the user published under the "userbean" key, which is the key
                // WXUserDataController stores its current user under. The user's type picks the
                // source of the app list.
                DataBase data = new DataBase("userbean");
                UserInfoBean user = data.Value as UserInfoBean;
                Debug.Log(user.type);
                ushort msgid2 = 0;
                ArrayList postbeans = new ArrayList();
                switch (user.type)
                {
                    case 0:
                        //2       {0&游客，1&免费登录，2&有效用户}
                        string appidsstr2 = ExtConfig.customappid;
                        // Custom ids come from a comma-separated list. For example, "a,b" gives
                        // two AppInfoBeans with Cid a and b and the same streaming-assets URL;
                        // they are merged at once, with no network request.
                        List<AppInfoBean> infos = new List<AppInfoBean>();
                        if (!string.IsNullOrEmpty(appidsstr2))
                        {
                            string[] cids = appidsstr2.Split(',');
                            for (int j = 0; j < cids.Length; j++)
                            {
                                AppInfoBean subinfo = new AppInfoBean();
                                subinfo.Cid = cids[j];
                                string inpath = "customsubapp/vercache/";
                                subinfo.Url = Config.PlatformStreamingAssetPath(inpath);
                                Debug.Log(" appinfo.Url = " + subinfo.Url);
                                infos.Add(subinfo);
                            }
                        }
                        handleAppinfos(infos, SubAppOriginType.custom);
                        return true;
                    case 1:
                        // Free users send one 9014 request per id in FREEBUCKET. Logged-in users
                        // (type 2, which saveUserInfo sets) send 9013 requests that carry their
                        // union_id.
                        msgid2 = (ushort)9014;
                        string[] freeappids = ExtConfig.FREEBUCKET.Split(',');
                        for (int i = 0; i < freeappids.Length; i++)
                        {
                            RequestBean.FreeAppBean bean = new RequestBean.FreeAppBean();
                            bean.mid = freeappids[i];
                            Debug.LogWarning("free app = " + bean.mid);
                            postbeans.Add(bean);
                        }
                        break;
                    case 2: //login success
                        msgid2 = (ushort)9013;
                        string[] appids = ExtConfig.APPID.Split(',');
                        for (int i = 0; i < appids.Length; i++)
                        {
                            RequestBean.LoginBean bean = new RequestBean.LoginBean();
                            bean.mid = appids[i];
                            bean.union_id = user.unionid;
                            postbeans.Add(bean);
                        }
                        break;

                }
                // Any other user type leaves postbeans empty, so nothing is sent. Each reply's
                // list is merged as cloud-origin apps.
                for (int i = 0; i < postbeans.Count; i++)
                {
                    SendMsg(new NetMessage(msgid2, postbeans[i], (object list) =>
                    {
                        List<AppInfoBean> appinfos = list as List<AppInfoBean>;
                        handleAppinfos(appinfos, SubAppOriginType.cloud);
                    }));
                }
                break;

            case (ushort)18083: // innerapp
                ObjectMessage objmsg = msg as ObjectMessage;

                // Imported lists are merged as import-origin apps, with their URLs left as given.
                handleAppinfos(objmsg.value as List<AppInfoBean>, SubAppOriginType.import);
                break;


            case ToolMessageHelper.PKG_TO_DEL: // 触发式，删除app
                string delappid = (msg as StringMessage).value;
                // An unknown appid only logs an error; the database is touched only for known ids.
                if (datas != null && datas.ContainsKey(delappid))
                {
                    // Sets the bean back to type 1. AppMsgDelCancel then goes out only if no bean
                    // is left at type 2.
                    datas[delappid].type = 1;

                    DBHelper.DelApp(delappid);
                    bool noneInstalled = true;
                    foreach (SubAppBean item in datas.Values)
                    {
                        if (item.type == 2)
                        {
                            noneInstalled = false;
                        }
                    }
                    if (noneInstalled)
                    {
                        //两个被动函数是 1、 装载中禁用还原   2、从装载中暂停时的恢复
                        SendMsg(new MessageBase(MsgID.AppMsgDelCancel));
                        
                    }
                }
                else
                {
                    Debug.LogError("Delete SubappInfos has not this id");
                }
                break;
            case (ushort)18088:// resfresh,主动式，同步信息到食物
                // Here ADDSUBAPP carries the whole dictionary, whereas elsewhere in this class it
                // carries a single SubAppBean.
                ObjectMessage appinfosmsg = new ObjectMessage((ushort)MessageTypeID.ADDSUBAPP, datas);
                SendMsg(appinfosmsg);
                break;
            case (ushort)18089://主动式，同步信息App
                EventMessage eventmsg = msg as EventMessage;
                string appid = eventmsg.datas[0] as string;
                if (datas != null && datas.ContainsKey(appid))
                {
                    // The appid in datas[0] is replaced by its bean, taken from memory first and
                    // from the database otherwise, before the callback runs.
                    eventmsg.datas[0] = datas[appid];
                }
                else
                {
                    eventmsg.datas[0] = DBHelper.GetSingleAppByAppID(appid);
                }
                eventmsg.callback(eventmsg.datas);
                break;
            case (ushort)MessageTypeID.RLOCALSUBAPPBYID://本地数据请求接口
                string subappid = (msg as StringMessage).value;
                // Answers with ADDSUBAPP for a known id; an unknown id only logs.
                if (datas != null && datas.ContainsKey(subappid))
                {
                    ObjectMessage msg2 = new ObjectMessage((ushort)MessageTypeID.ADDSUBAPP, datas[subappid]);
                    SendMsg(msg2);
                }
                else
                {
                    Debug.LogError("The requestData [" + subappid + "] has not in SubAppDataController!");
                }
                break;
            case ToolMessageHelper.PKG_INSTALL_SUCCESS://执行中
                OrderBase prepareorder = (msg as ObjectMessage).value as OrderBase;
                // Install and update results name the app by the order's CreatorID; orders for
                // apps that are not in datas are ignored.
                if (!datas.ContainsKey(prepareorder.CreatorID))
                {
                    break;
                }
                // Install success records DECOMPRESSING and update success records LOCAL; both
                // save the whole bean with CreateApp.
                datas[prepareorder.CreatorID].type = SubAppBean.DECOMPRESSING;
                DBHelper.CreateApp(datas[prepareorder.CreatorID]);
                break;
            case ToolMessageHelper.PKG_UPDATE_SUCCESS://订单索引检索存储
                OrderBase createfileorder = (msg as ObjectMessage).value as OrderBase;
                if (!datas.ContainsKey(createfileorder.CreatorID))
                {
                    break;
                }
                datas[createfileorder.CreatorID].type = SubAppBean.LOCAL;
                DBHelper.CreateApp(datas[createfileorder.CreatorID]);
                break;
            case (ushort)MessageTypeID.ADDSUBAPPPENDING://解压完成
                string pendingappid = (msg as StringMessage).value;
                if (!datas.ContainsKey(pendingappid))
                {
                    break;
                }
                SubAppBean pendingbean = datas[pendingappid];
                // Unpack completion stores type code 3, while an unpack failure (18093) stores
                // LOCAL; both are saved.
                pendingbean.type = 3;
                DBHelper.CreateApp(pendingbean);
                break;

            case 18093://解压失败
                string unzipfailedid = (msg as StringMessage).value;

                if (!datas.ContainsKey(unzipfailedid))
                {
                    break;
                }
                SubAppBean subapp = datas[unzipfailedid];
                subapp.type = SubAppBean.LOCAL;
                DBHelper.CreateApp(subapp);
                break;
            case MessageDef.UPDATE_CONFIGDATA:
                ResloadInfo updateinfo = (msg as ObjectMessage).value as ResloadInfo;
                // Null payloads and unknown dataids are dropped before any field changes.
                if (updateinfo == null || !datas.ContainsKey(updateinfo.dataid))
                {
                    break;
                }
                SubAppBean updatebean = datas[updateinfo.dataid];

                // Tag is tested by substring in this order and the first match wins, so a tag
                // containing both "texture" and "config" only sets the icon.
                if (updateinfo.Tag.Contains("texture"))
                {
                    updatebean.iconTexture = updateinfo.data as Texture2D;
                    // Only icon changes get their own ICONSUBITEM message. Every branch, even one
                    // where no tag matches, ends in REFRESHSUBAPP.
                    ObjectMessage textureMsg = new ObjectMessage((ushort)MessageTypeID.ICONSUBITEM, updatebean);
                    SendMsg(textureMsg);
                }
                else if (updateinfo.Tag.Contains("release"))
                {
                    SubAppReleaseInfo releaseinfo = updateinfo as SubAppReleaseInfo;
                    // handleText runs before releaseid, releasedate and authorname are read from
                    // the info.
                    releaseinfo.handleText();
                    updatebean.releaseid = releaseinfo.releaseid;
                    updatebean.releasedate = releaseinfo.releasedate;
                    updatebean.authorname = releaseinfo.authorname;
                }
                else if (updateinfo.Tag.Contains("config"))
                {
                    SubAppConfigInfo configinfo = updateinfo as SubAppConfigInfo;
                    configinfo.handleText();
                    updatebean.name = configinfo.appname;
                    updatebean.sizeinfo = configinfo.sizeinfo;
                    updatebean.previewImageUrls = configinfo.previewImageUrls;
                    updatebean.version = configinfo.Version;
                }
                else if (updateinfo.Tag.Contains("readme"))
                {
                    updatebean.intruduction = updateinfo.data as string;
                }
                ObjectMessage objmsg2 = new ObjectMessage((ushort)MessageTypeID.REFRESHSUBAPP, updatebean);
                SendMsg(objmsg2);
                break;
            case ToolMessageHelper.SYSTEM_CONFIG_DATA_SWITCH:
                PlayerPrefsBean prefsbean = (msg as ObjectMessage).value as PlayerPrefsBean;
                // Pauses only when the OnlyWiFiDown setting is switched to 1 while the current
                // network is carrier data. The loop matches PauseInstallOrder.
                if (prefsbean.Key.Equals("OnlyWiFiDown") && prefsbean.IntValue == 1 && Config.getNetState() == NetState.ReachableViaCarrierDataNetwork)
                {
                    //            2       {默认：2&资源处于下载中或下载暂停}
                    foreach (SubAppBean subAppBean in datas.Values)
                    {
                        if (subAppBean.tags.hasType(3))
                        {
                            subAppBean.type = SubAppBean.PENDING;
                            SendMsg(new StringMessage((ushort)MessageTypeID.PAUSEDOWN, subAppBean.appid));
                        }
                    }
                }
                break;
            case ToolMessageHelper.NET_REACHABLE_WWAN:
                DataBase userdata = new DataBase("userbean");
                // On a mobile connection, installs pause only for users whose isonlywifi is 1,
                // which is the default WXUserDataController applies.
                if ((userdata.Value as UserInfoBean).isonlywifi == 1)
                {
                    PauseInstallOrder();
                }
                break;
            case ToolMessageHelper.NET_UNREACHABLE:
                PauseInstallOrder();
                break;
            case 18094:
                // Besides pausing, every bean's icon texture is dropped.
                PauseInstallOrder();
                foreach (var item in datas.Values)
                {
                    item.iconTexture = null;
                }
                break;
            default:
                break;
        }

        return true;
    }
    private void handleAppinfos(List<AppInfoBean> appinfos, SubAppOriginType type)
    {
        //infos fliter;
        //三种操作，给data赋值，给datas添加对象，不做构造处理
        Debug.Log("handleAppinfos = " + appinfos.Count);
        for (ushort i = 0; i < appinfos.Count; i++)
        {
            AppInfoBean info = appinfos[i];
            if (string.IsNullOrEmpty(info.Cid))
            {
                continue;
            }
            // Only cloud entries have their URL rewritten: by the free rule when Cid contains
            // "_free" and by the base rule otherwise. Entries with an empty Cid never get here.
            if (type == SubAppOriginType.cloud)
            {
                if (info.Cid.Contains("_free"))
                {
                    info.Url = Config.FreeURLToNewestURL(info.Url);
                }
                else
                {
                    info.Url = Config.baseURLToNewestURL(info.Url);
                }
            }
            // New Cids get a type-1 bean. Known ones keep their type and only refresh name, URL
            // and isBuy and gain the origin tag, so install state survives a re-merge.
            if (!datas.ContainsKey(info.Cid))
            {
                SubAppBean databean = new SubAppBean();
                databean.type = 1;
                databean.tags.AddType(new TypeBase((ushort)type));

                databean.appid = info.Cid;
                databean.name = info.Cname;
                databean.dlurl = info.Url;
                databean.isBuy = info.Has ? 1 : 0; ;
                datas[databean.appid] = databean;
            }
            else
            {
                SubAppBean databean = datas[info.Cid];
                databean.name = info.Cname;
                databean.tags.AddType(new TypeBase((ushort)type));
                databean.dlurl = info.Url;
                databean.isBuy = info.Has ? 1 : 0; ;
            }
            Debug.Log(appinfos[i].Cname);
        }
        // An empty catalogue after merging is reported as NETWORKERROR. Otherwise every bean, not
        // just this batch, is announced again and has its config requested again.
        if (datas.Count == 0)
        {
            SendMsg(new MessageBase((ushort)MessageTypeID.NETWORKERROR));
        }
        else
        {
            foreach (SubAppBean item in datas.Values)
            {
                SendMsg(new ObjectMessage((ushort)MessageTypeID.ADDSUBAPP, item));
                loadSubAppConfig(item);
            }
        }
    }
    public void loadSubAppConfig(SubAppBean data)
    {
        SendMsg(new ObjectMessage(MessageDef.SUBAPP_CTRL_UPDATEAB, data));
    }
    private void PauseInstallOrder()
    {
        foreach (SubAppBean subAppBean in datas.Values)
        {
            // Beans tagged type 3 become PENDING in memory only, with no database write.
            // ResDownloadOrderCtrl pauses the order whose CreatorID equals the appid.
            if (subAppBean.tags.hasType(3))
            {
                subAppBean.type = SubAppBean.PENDING;
                SendMsg(new StringMessage((ushort)MessageTypeID.PAUSEDOWN, subAppBean.appid));
            }
        }
    }
    public override void HandleError(MessageException e)
    {
        base.HandleError(e);
    }
}
