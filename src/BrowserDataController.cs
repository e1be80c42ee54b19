/*
 * Boots the browser app. On TOOL_MANAGER_INIT it binds the SQL database managers, asks for all
 * packet configs and queues an order that reads JSON config files from streaming assets. When that
 * order finishes it comes back as LOCAL_CONFIG_LOAD_OVER: each text goes to its parser, logging or
 * access recording is set from the ext config, and user init and local packet listing start. A
 * PlayerPrefs flag, the app version plus "INITFINISH", marks a version's first run as done; it
 * gates the support config load and the database merge, and is set when the "browser" packet
 * update succeeds.
 */
using DG.Tweening;
using LitJson;
using ObdaZa;
using SimpleSQL;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[RequireComponent(typeof(SimpleSQLManager))]
public class BrowserDataController : DataControllerBase
{
    /// <summary>
    /// Its Packetid is what the PKG_* cases compare with an order's CreatorID; it only becomes
    /// "browser" once extconfig has loaded.
    /// </summary>
    AppDataBean bean;
    // Use this for initialization
    void Awake()
    {
        msgids = new ushort[] {
            ToolMessageHelper.TOOL_MANAGER_INIT,
            ToolMessageHelper.LOCAL_CONFIG_LOAD_OVER,
            ToolMessageHelper.PKG_INSTALL_SUCCESS,
            ToolMessageHelper.PKG_UPDATE_SUCCESS,
			ToolMessageHelper.PKG_DEL_SUCCESS,
        };
        bean = new AppDataBean();
        RegisterSelf(this, msgids);
        ConvertInstance();
        Debug.Log("Application.version" + Application.version);
        lzma.persitentDataPath = Application.persistentDataPath;

        //判断是否是iphonex系列手机屏幕大小与标准屏幕不一致
        if (Screen.currentResolution.height == 2436)
        {
            Config.ISIPHONEX = true;
           
        }


    }


    /// <summary>
    /// 初始化
    /// </summary>
    public void init()
    {
        
        // For example, version "2.1.0" gives the flag key "2.1.0INITFINISH", which reads 0 until
        // the browser packet's update succeeds.
        string appversion = Application.version;
        Debug.Log("init");
        // Runs before GET_ALL_PACKET_CONFIG is sent, so DBHelper has its managers set before the
        // packet configs are read through it.
        initDataDB();
        SendMsg(new MessageBase(ToolMessageHelper.GET_ALL_PACKET_CONFIG));
        ResLoadOrder order = new ResLoadOrder();
        string extconfigpath = Path.Combine(Application.streamingAssetsPath, "extconfig.json");
        string httpconfigpath = Path.Combine(Application.streamingAssetsPath, "httpconfig.json");
        string errorstrconfigpath = Path.Combine(Application.streamingAssetsPath, "errorstr.json");

        // resname is the key HandleMessage later matches to choose the parser for each loaded
        // text.
        ResloadInfo extinfo = new ResloadInfo();
        extinfo.path = extconfigpath;
        extinfo.resname = "extconfig";
        extinfo.type = InfoType.TextInfo;

        ResloadInfo httpinfo = new ResloadInfo();
        httpinfo.path = httpconfigpath;
        httpinfo.resname = "httpconfig";
        httpinfo.type = InfoType.TextInfo;

        ResloadInfo errorinfo = new ResloadInfo();
        errorinfo.path = errorstrconfigpath;
        errorinfo.resname = "errorstr";
        errorinfo.type = InfoType.TextInfo;
        // supportConfig.json is only queued while this version's flag is unset, so handleData runs
        // only on first runs.
        if (PlayerPrefs.GetInt(appversion + "INITFINISH", 0) == 0)
        {
            string support = Path.Combine(Application.streamingAssetsPath, "supportConfig.json");
            ResloadInfo supportinfo = new ResloadInfo();
            supportinfo.path = support;
            supportinfo.resname = "supportConfig";
            supportinfo.type = InfoType.TextInfo;
            // Added first, so when present it is handled before the ext, http and error configs in
            // the LOAD_OVER loop.
            order.needhandleRes.Add(supportinfo);
        }
        order.needhandleRes.Add(extinfo);
        order.needhandleRes.Add(httpinfo);
        order.needhandleRes.Add(errorinfo);
        order.CreatorID = "BrowserApplicationData";
        order.autoStartTask = true;
        order.autoAssignTask = true;
        order.needsave = false;
        order.OrderFinishTargetMsgID.Add(ToolMessageHelper.LOCAL_CONFIG_LOAD_OVER);
        SendMsg(new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, order));

    }

    /// <summary>
    /// Returns true for every message, handled or not.
    /// </summary>
    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case ToolMessageHelper.TOOL_MANAGER_INIT:
                init();
                break;
            case ToolMessageHelper.LOCAL_CONFIG_LOAD_OVER:
                // Each loaded resource must be a text resource; names matching no branch are
                // skipped.
                List<InfoBase> datas = ((msg as ObjectMessage).value as OrderBase).needhandleRes;
                for (int i = 0; i < datas.Count; i++)
                {
                    ResloadInfo info = datas[i] as ResloadInfo;
                    if (info.resname == "supportConfig" && info.type == InfoType.TextInfo)
                    {
                        handleData(info.data as string);
                    }
                    else if (info.resname == "extconfig" && info.type == InfoType.TextInfo)
                    {
                        initExtConfig(info.data as string);
                        // Rebuilt after the ext config is parsed, with the fixed packet ID
                        // "browser" and the packets folder under the platform streaming assets
                        // path.
                        bean = new AppDataBean();
                        bean.Packetid = "browser";
                        string path = "packets/";
                        bean.Url = Config.PlatformStreamingAssetPath(path);
                        DataBase db = new DataBase("appdata", bean);

                    }
                    else if (info.resname == "httpconfig" && info.type == InfoType.TextInfo)
                    {
                        initHttpConfig(info.data as string);

                    }
                    else if (info.resname == "errorstr" && info.type == InfoType.TextInfo)
                    {
                        initErrorStrConfig(info.data as string);
                    }

                }

                // Read after the loop, so ExtConfig holds the parsed extconfig values; any value
                // other than 1 turns off all Unity logging.
                if (ExtConfig.open_reporter == 1)
                {
                    SendMsg(new MessageBase(ToolMessageHelper.ACCESS_RECORD_INIT));
                }
                else
                {
                    Debug.unityLogger.logEnabled = false;
                }


                SendMsg(new MessageBase(UserEvent.EVENT_INIT));
                SendMsg(new MessageBase(ToolMessageHelper.GET_ALL_LOCAL_PACKET));

                break;
            case ToolMessageHelper.PKG_INSTALL_SUCCESS:
                if (((msg as ObjectMessage).value as OrderBase).CreatorID.Equals(bean.Packetid))
                {
                    Debug.Log("dec");
                }
                break;
            case ToolMessageHelper.PKG_UPDATE_SUCCESS:
                if (((msg as ObjectMessage).value as OrderBase).CreatorID.Equals(bean.Packetid))
                {
                    Debug.Log("local");
                    // Marks this version's first run as done, so later launches skip supportConfig
                    // and the database merge.
                    PlayerPrefs.SetInt(Application.version + "INITFINISH", 1);
                    SendMsg(new MessageBase(UserEvent.EVENT_INIT));
                    SendMsg(new MessageBase(ToolMessageHelper.GET_ALL_LOCAL_PACKET));
                }

                break;
            case ToolMessageHelper.PKG_DEL_SUCCESS:
                if (((msg as ObjectMessage).value as OrderBase).CreatorID.Equals(bean.Packetid))
                {
                    Debug.Log("upd");
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// No managers: DBHelper is left untouched. One: it becomes current. Two or more: the one whose
    /// workingName equals ExtConfig.sqlversion is current and any other becomes the old one (the
    /// last such wins); the old data is merged in while the first-run flag is unset, and the old
    /// manager is closed either way.
    /// </summary>
    void initDataDB()
    {

        SimpleSQLManager[] sqls = GetComponents<SimpleSQLManager>();
        if (sqls.Length == 0)
        {
            return;
        }
        else
        if (sqls.Length < 2)
        {
            DBHelper.dbManager = sqls[0];

        }
        else
        {
            //迁移数据库
            string oldsqlversion = ExtConfig.sqlversion;
            string appversion = Application.version;
            for (int i = 0; i < sqls.Length; i++)
            {
                if (!sqls[i].workingName.Equals(oldsqlversion))
                {
                    DBHelper.olddbManager = sqls[i];
                }
                else
                {
                    DBHelper.dbManager = sqls[i];
                }
            }

            if(PlayerPrefs.GetInt(appversion + "INITFINISH", 0) == 0)
            {
                DBHelper.mergeDB();
            }

            DBHelper.olddbManager.Close();
        }
    }


    void initExtConfig(string jsonstring)
    {

        JsonHelper.loadExtConfigJSON(jsonstring);
        PlayerPrefs.SetFloat("APP_CHECK_UPDATE_SPAN", ExtConfig.APP_CHECK_UPDATE_SPAN);
        PlayerPrefs.SetFloat("SUBAPP_CHECK_UPDATE_SPAN", ExtConfig.SUBAPP_CHECK_UPDATE_SPAN);
    }

    void initHttpConfig(string jsonstring)
    {
        JsonHelper.loadHttpConfigJSON(jsonstring);
    }

    void initErrorStrConfig(string jsonstring)
    {
        JsonHelper.loadErrorStrConfigJSON(jsonstring);
    }

    /// <summary>
    /// Only the "android" entry is read; its "bundle", "ver" and "build" fields must exist, and a
    /// non-numeric "build" throws in int.Parse.
    /// </summary>
    void handleData(string jsonstring)
    {

        LitJson.JsonData data = LitJson.JsonMapper.ToObject(jsonstring);

        Debug.Log("jsonstring = " + jsonstring);

        string platform = "";

        platform = "android";

        PlayerPrefs.SetString("bundleid", (string)data[platform]["bundle"]);
        // The previous version's flag is deleted before the new version is stored: stored "1.0.0"
        // and ver "1.2.0" deletes "1.0.0INITFINISH" and saves "1.2.0"; with none stored, "1.0.0"
        // is assumed.
        string orginalversion = PlayerPrefs.GetString("version", "1.0.0");
        if (PlayerPrefs.HasKey(orginalversion + "INITFINISH"))
        {
            PlayerPrefs.DeleteKey(orginalversion + "INITFINISH");
        }
        PlayerPrefs.SetString("version", (string)data[platform]["ver"]);
        PlayerPrefs.SetInt("buildVersionCode", int.Parse(data[platform]["build"].ToString()));

        

    }







}
