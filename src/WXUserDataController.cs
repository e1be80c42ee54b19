/*
 * Holds the current logged-in user (type 2) as curUserBean and publishes it under the "userbean"
 * DataBase key, which SubAppDataController reads. On start it restores the last stored user and
 * marks its token expired when too old. A login save copies the profile in, saves it and starts a
 * download order for the head image, whose result comes back on 18104. Settings and network
 * messages are registered only once a user is loaded and are unregistered on logout, and each
 * network-reachable message triggers a user-info request.
 */
using UnityEngine;
using ObdaZa;
using System;

public class WXUserDataController : DataControllerBase
{
    private void Awake()
    {
        this.msgids = new ushort[]{
            UserEvent.EVENT_LISTEN_WEIXIN,  // 初始化
            UserEvent.EVENT_LOGIN_OUT_WXUSER,  // 清空内存数据UnRegisterSelf 
            18101,  //15063 获取缓存失败
            18098,  // SaveUserinfoBean 保存当前登录状态
            UserEvent.EVENT_GET_WXUSERINFO,// 发送当前登录的UserInfo（跳出保护策略） 
            UserEvent.EVENT_UPDATE_CONFIGINFO_WXUSER,
            18104
        };

        RegisterSelf(this, this.msgids);

        ConvertInstance();
    }
    // ==================== 数据控制消息处理方法 ====================

    private ushort[] msgids;
    ObdaZa.DataBase data;
    UserInfoBean curUserBean;
    public override bool HandleMessage(ObdaZa.MessageBase msg)
    {
        ushort msgid = msg.msgID;
        switch (msgid)
        {
            case ToolMessageHelper.SYSTEM_CONFIG_DATA_SWITCH: //将系统数据的设置存到用户信息里
                PlayerPrefsBean playerprefsbean = (msg as ObjectMessage).value as PlayerPrefsBean;
                Debug.LogWarning("SystemConfigDataSwitch");
                if (playerprefsbean.Key.Equals("OnlyWiFiDown"))
                {
                    // The Wi-Fi-only choice is kept per user in PlayerPrefs under unionid +
                    // "ONLYWIFI".
                    curUserBean.isonlywifi = playerprefsbean.IntValue;
                    Debug.LogWarning("isonleywifi  setting = " + curUserBean.unionid + "ONLYWIFI");
                    PlayerPrefs.SetInt(curUserBean.unionid + "ONLYWIFI", curUserBean.isonlywifi);
                }
                break;
            case UserEvent.EVENT_LISTEN_WEIXIN: // 第三方库会调用该方法来初始化第三方库
                this.initUserInfo();
                break;

            case (ushort)18098: // 第三方库会调用该方法来保存用户信息
                UserInfoBean userbean = (msg as ObjectMessage).value as UserInfoBean;

                this.saveUserInfo(userbean);
                break;

            case UserEvent.EVENT_LOGIN_OUT_WXUSER: // 第三方库会调用该方法来退出账号
                this.clearCurUserInfo();
                // Logout unregisters the three messages added when a user was loaded, so settings
                // and network changes stop reaching this controller.
                this.UnRegisterSelf(this, new ushort[]{ToolMessageHelper.SYSTEM_CONFIG_DATA_SWITCH,ToolMessageHelper.NET_REACHABLE_WWAN,ToolMessageHelper.NET_REACHABLE_WIFI});
                break;

            case UserEvent.EVENT_GET_WXUSERINFO:
                EventMessage eventmsg = msg as EventMessage;
                // Answers null when no user is loaded, or after logout.
                eventmsg.datas[0] = data != null ? data.Value : null;
                eventmsg.callback(eventmsg.datas);
                break;
            case 18104:
                ResloadInfo resInfo = (msg as ObjectMessage).value as ResloadInfo;
                // Only infos whose Tag contains "@texture" set the head image.
                if (resInfo.Tag.Contains("@texture"))
                {
                    curUserBean.headImgTexture = resInfo.data as Texture2D;
                }
                break;
            case UserEvent.EVENT_UPDATE_CONFIGINFO_WXUSER:
                string stat = (msg as StringMessage).value;
                // Ignored when no user has been loaded or saved yet.
                if (curUserBean != null)
                {
                    curUserBean.isonlywifi = Convert.ToInt32(stat);
                    Debug.LogWarning("isonleywifi  setting = " + stat);
                    PlayerPrefs.SetInt(curUserBean.unionid + "ONLYWIFI", curUserBean.isonlywifi);
                }
                break;
            default:
                break;
        }
        // Runs after the switch for both reachable messages, which this class registers only while
        // a user is loaded, and asks for fresh user info.
        if (msgid == ToolMessageHelper.NET_REACHABLE_WWAN || msgid == ToolMessageHelper.NET_REACHABLE_WIFI )
        {
            SendMsg(new MessageBase(UserEvent.EVENT_REQUEST_USERINFO));
        }
        return true;
    }

    void Start()
    {
    }

    void Update()
    {
    }
    /// <summary>
    /// 初始化第三方登录数据
    /// </summary>
    public void initUserInfo() // WXUserDataController
    {

        // Restores the most recent stored user of type 2; if there is none, nothing is registered
        // or sent.
        curUserBean = DBHelper.GetLastUser(2);
        if (curUserBean != null)//有本地数据
        {
            Debug.Log("curUserBean != null");
            // A missing Wi-Fi-only setting defaults to 1.
            curUserBean.isonlywifi = PlayerPrefs.GetInt(curUserBean.unionid + "ONLYWIFI", 1);
            try
            {
                // lasttime is in seconds since the Unix epoch. For example, lasttime 1000 with the
                // clock at 1000 + TOKEN_EXPIRED_TIME or later marks the token expired. An
                // unparsable lasttime is treated as expired too.
                double time = double.Parse(curUserBean.lasttime); // 判断保留时间

                double currentTime = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
                if (currentTime - time >= ExtConfig.TOKEN_EXPIRED_TIME)
                {
                    curUserBean.tokenexpired = 1;
                }
            }
            catch (Exception)
            {
                curUserBean.tokenexpired = 1;
            }
            data = new ObdaZa.DataBase("userbean", curUserBean);
            RegisterSelf(this, new ushort[]{
                ToolMessageHelper.SYSTEM_CONFIG_DATA_SWITCH,ToolMessageHelper.NET_REACHABLE_WWAN,ToolMessageHelper.NET_REACHABLE_WIFI
            });
            // EVENT_LOGIN_LAST is sent only after userbean has been published and the messages
            // registered.
            SendMsg(new ObjectMessage(UserEvent.EVENT_LOGIN_LAST, curUserBean));
        }
    }

    /// <summary>
    /// 保存用户信息
    /// </summary>
    private void saveUserInfo(UserInfoBean userbean)
    {
        if (curUserBean == null)
        {
            curUserBean = new UserInfoBean();
        }
        // The token and its timestamp are replaced only when a new refresh token is given, so a
        // profile-only save keeps the earlier lasttime.
        if (!string.IsNullOrEmpty(userbean.refreshtoken))
        {
            curUserBean.refreshtoken = userbean.refreshtoken;
            curUserBean.lasttime = userbean.lasttime;
        }
        curUserBean.username = userbean.username;
        curUserBean.unionid = userbean.unionid;
        curUserBean.headimgurl = userbean.headimgurl;
        curUserBean.Country = userbean.Country;
        curUserBean.Sex = userbean.Sex;
        curUserBean.Province = userbean.Province;
        curUserBean.lastuser = 1;
        // Each save marks the user as current, unexpired and type 2, the type that initUserInfo
        // looks up.
        curUserBean.tokenexpired = 0;
        curUserBean.type = 2;
        curUserBean.Privilege = userbean.Privilege;
        curUserBean.isonlywifi = PlayerPrefs.GetInt(curUserBean.unionid + "ONLYWIFI", 1);
        // An existing userbean entry is updated in place instead of being replaced.
        if (data != null)
        {
            data.Value = curUserBean;
        }
        else
        {
            data = new ObdaZa.DataBase("userbean", curUserBean);
            // A new login hears the settings and network changes as a restored one does (initUserInfo).
            RegisterSelf(this, new ushort[]{ ToolMessageHelper.SYSTEM_CONFIG_DATA_SWITCH,ToolMessageHelper.NET_REACHABLE_WWAN,ToolMessageHelper.NET_REACHABLE_WIFI });
        }
        //只是存储 授权和Info数据库，下载的微信头像相当于缓存，不存储（Url存储即可）
        DBHelper.CreateUserinfo(curUserBean);
        // The returned order is not kept; its updates come back through 18104 and
        // UPDATE_USER_INFO.
        CreateUserConfigdataOrder(curUserBean);
    }

    public void clearCurUserInfo() // WXUserDataController
    {
        if (this.data == null)
        {
            return;
        }
        // Value is cleared before the reference is dropped; curUserBean itself is kept.
        this.data.Value = null;
        this.data = null;
    }
    private ResLoadOrder CreateUserConfigdataOrder(UserInfoBean bean)// WXUserDataController
    {
        Debug.Log("CreateUserConfigdataOrder");
        Debug.Log("CreateUserConfigdataOrder\n bean.Headimgurl="+ bean.headimgurl);

        ResLoadOrder headorder = new ResLoadOrder();

        // CreatorID is the GameObject name plus "@icon". The single resource is the head image
        // URL, with "@userhead" appended to its Tag.
        headorder.CreatorID = gameObject.name + "@icon";

        ResloadInfo head = new ResloadInfo();
        head.path = bean.headimgurl;
        head.Tag += "@userhead";
        head.type = InfoType.TextureInfo;
        headorder.needhandleRes.Add(head);

        headorder.autoAssignTask = true;
        headorder.autoStartTask = true;
        // Updates for this order go to 18104, which is handled above to store the head texture,
        // and to UPDATE_USER_INFO.
        headorder.updateOrderTargetMsgID.Add((ushort)18104);
        headorder.updateOrderTargetMsgID.Add(UICommonMessage.UPDATE_USER_INFO);

        ObjectMessage msg = new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, headorder);
        SendMsg(msg);
        return headorder;
    }
}
