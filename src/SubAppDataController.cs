using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObdaZa;
using System;

public class SubAppDataController : ObdaZa.DataControllerBase
{
    Dictionary<string, SubAppBean> datas;
    private void Awake()
    {
        datas = new Dictionary<string, SubAppBean>();
        this.msgids = new ushort[]{
            
            18082,//insert all
            18091,
            18090,
            18088,//sync send all SubAppBean to  "scrollview"
            18089,//sync send SubAppBean byid 
            18085,//subapp prepare data load
            18083,
            18086,//async updatainfo from remote

            18093,
            18017,
            18018,
            18019,


            18087,// seton pause all; type = 4, nofity all buttom stop edit
            18094,// seton pause all and deletettextures;type = 4, nofity all buttom stop edit

            18075,
            18078,// mobile data: pause the installs when only Wi-Fi is allowed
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
            case (ushort)18082:
                datas = DBHelper.GetAppsDic();
                List<SubAppBean> needRemove = new List<SubAppBean>();
                foreach (SubAppBean item in datas.Values)
                {
                    SendMsg(new EventMessage((ushort)18015, (object[] configdata) =>
                    {
                        PacketResConfig newinfo = configdata[0] as PacketResConfig;
                        if (newinfo != null)
                        {
                            switch (newinfo.Tags.GetOneType(TypeID.ResStateType))
                            {
                                case 303:
                                    item.type = 2;
                                    break;
                                case 301:
                                    item.type = 6;
                                    break;
                                case 306:
                                    item.type = 4;
                                    break;
                                case 304:
                                    item.type = 1;
                                    break;
                            }
                            SendMsg(new ObjectMessage((ushort)15042, item)); //send to all buttom
                        }
                        else
                        {
                            needRemove.Add(item);
                            DBHelper.DelApp(item.appid);
                        }
                    }, item.appid));
                    Debug.Log("item type === " + item.type);
                }
                for (int i = 0; i < needRemove.Count; i++)
                {
                    datas.Remove(needRemove[i].appid);
                    needRemove[i] = null;
                }
                needRemove.Clear();
                needRemove = null;
                break;
            case (ushort)18085:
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

                handleAppinfos(objmsg.value as List<AppInfoBean>, SubAppOriginType.import);
                break;


            case (ushort)18090: // 触发式，删除app
                string czmobiappid = (msg as StringMessage).value;
                if (datas != null && datas.ContainsKey(czmobiappid))
                {
                    datas[czmobiappid].type = 1;

                    DBHelper.DelApp(czmobiappid);
                    bool flag = true;
                    foreach (SubAppBean item in datas.Values)
                    {
                        if (item.type == 2)
                        {
                            flag = false;
                        }
                    }
                    if (flag)
                    {
                        //两个被动函数是 1、 装载中禁用还原   2、从装载中暂停时的恢复
                        SendMsg(new MessageBase((ushort)15039));
                        
                    }
                }
                else
                {
                    Debug.LogError("Delete SubappInfos has not this id");
                }
                break;
            case (ushort)18088:// resfresh,主动式，同步信息到食物
                ObjectMessage appinfosmsg = new ObjectMessage((ushort)15042, datas);
                SendMsg(appinfosmsg);
                break;
            case (ushort)18089://主动式，同步信息App
                EventMessage eventmsg = msg as EventMessage;
                string appid = eventmsg.datas[0] as string;
                if (datas != null && datas.ContainsKey(appid))
                {
                    eventmsg.datas[0] = datas[appid];
                }
                else
                {
                    eventmsg.datas[0] = DBHelper.GetSingleAppByAppID(appid);
                }
                eventmsg.callback(eventmsg.datas);
                break;
            case 18092://本地数据请求接口
                string subappid = (msg as StringMessage).value;
                if (datas != null && datas.ContainsKey(subappid))
                {
                    ObjectMessage msg2 = new ObjectMessage(15042, datas[subappid]);
                    SendMsg(msg2);
                }
                else
                {
                    Debug.LogError("The requestData [" + subappid + "] has not in SubAppDataController!");
                }
                break;
            case 18017://执行中
                OrderBase prepareorder = (msg as ObjectMessage).value as OrderBase;
                if (!datas.ContainsKey(prepareorder.CreatorID))
                {
                    break;
                }
                datas[prepareorder.CreatorID].type = 6;
                DBHelper.CreateApp(datas[prepareorder.CreatorID]);
                break;
            case 18018://订单索引检索存储
                OrderBase createfileorder = (msg as ObjectMessage).value as OrderBase;
                if (!datas.ContainsKey(createfileorder.CreatorID))
                {
                    break;
                }
                datas[createfileorder.CreatorID].type = 2;
                DBHelper.CreateApp(datas[createfileorder.CreatorID]);
                break;
            case 18091://解压完成
                string crcid = (msg as StringMessage).value;
                if (!datas.ContainsKey(crcid))
                {
                    break;
                }
                SubAppBean preopenorder = datas[crcid];
                preopenorder.type = 3;
                DBHelper.CreateApp(preopenorder);
                break;

            case 18093://解压失败
                string unzipfailedid = (msg as StringMessage).value;

                if (!datas.ContainsKey(unzipfailedid))
                {
                    break;
                }
                SubAppBean subapp = datas[unzipfailedid];
                subapp.type = 2;
                DBHelper.CreateApp(subapp);
                break;
            case 18086:
                ResloadInfo updateinfo = (msg as ObjectMessage).value as ResloadInfo;
                if (updateinfo == null || !datas.ContainsKey(updateinfo.dataid))
                {
                    break;
                }
                SubAppBean updatebean = datas[updateinfo.dataid];

                if (updateinfo.Tag.Contains("texture"))
                {
                    updatebean.iconTexture = updateinfo.data as Texture2D;
                    ObjectMessage textureMsg = new ObjectMessage((ushort)15040, updatebean);
                    SendMsg(textureMsg);
                }
                else if (updateinfo.Tag.Contains("release"))
                {
                    SubAppReleaseInfo releaseinfo = updateinfo as SubAppReleaseInfo;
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
                ObjectMessage objmsg2 = new ObjectMessage((ushort)15036, updatebean);
                SendMsg(objmsg2);
                break;
            case 18075:
                PlayerPrefsBean playerresevervalue = (msg as ObjectMessage).value as PlayerPrefsBean;
                if (playerresevervalue.Key.Equals("OnlyWiFiDown") && playerresevervalue.IntValue == 1 && Config.getNetState() == 1)
                {
                    //            2       {默认：2&资源处于下载中或下载暂停}
                    foreach (SubAppBean subAppBean in datas.Values)
                    {
                        if (subAppBean.tags.hasType(3))
                        {
                            subAppBean.type = 4;
                            SendMsg(new StringMessage(18032, subAppBean.appid));
                        }
                    }
                }
                break;
            case 18078:
                DataBase userdata = new DataBase("userbean");
                if ((userdata.Value as UserInfoBean).isonlywifi == 1)
                {
                    PauseInstallOrder();
                }
                break;
            case 18087:
                PauseInstallOrder();
                break;
            case 18094:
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
        if (datas.Count == 0)
        {
            SendMsg(new MessageBase((ushort)15035));
        }
        else
        {
            foreach (SubAppBean item in datas.Values)
            {
                SendMsg(new ObjectMessage((ushort)15042, item));
                loadSubAppConfig(item);
            }
        }
    }
    public void loadSubAppConfig(SubAppBean data)
    {
        SendMsg(new ObjectMessage((ushort)6037, data));
    }
    private void PauseInstallOrder()
    {
        foreach (SubAppBean subAppBean in datas.Values)
        {
            if (subAppBean.tags.hasType(3))
            {
                subAppBean.type = 4;
                SendMsg(new StringMessage(18032, subAppBean.appid));
            }
        }
    }
    public override void HandleError(MessageException e)
    {
        base.HandleError(e);
    }
}
