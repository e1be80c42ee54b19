/*
 * Manages the guest user session. A guest login creates and stores a fixed guest user record,
 * swaps the web view URL to the free shop page, starts listening for system config switches and
 * requests the user's head image; clearing user data undoes the URL swap and the listening. The
 * current user, held in curUserBean and wrapped in data, is handed to callers through a callback
 * message, and its Wi-Fi-only setting is kept in PlayerPrefs under the user's unionid plus
 * "ONLYWIFI".
 */
using ObdaZa;
using UnityEngine;
using LitJson;

public class GuestUserDataController : DataControllerBase {

    /// <summary>
    /// Wraps curUserBean under the name "userbean"; null until a user is loaded or a guest logs in,
    /// and again after clearing.
    /// </summary>
    DataBase data;

    UserInfoBean curUserBean;

    /// <summary>
    /// The web view URL that was in effect before the shop page replaced it; null when no swap is
    /// active.
    /// </summary>
    string savedWebViewUrl = null;

    void Awake()
    {
        msgids = new ushort[] {
            UserEvent.EVENT_LISTEN_GUEST,
            ToolMessageHelper.AFTER_GUEST_LOGIN,
            ToolMessageHelper.USER_DATA_CLEAR_DEL,
            ToolMessageHelper.USER_LOGIN_INFO_REQUEST,
            18108,
            ToolMessageHelper.RECIEVE_USER_GUEST_LOGIN_INFO,
            ToolMessageHelper.SET_NEEDONLYWIFI,
            ToolMessageHelper.GET_OUTSIDE_USER_HEADIMG,
        };
        RegisterSelf(this, msgids);
        ConvertInstance();
    }


    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case UserEvent.EVENT_LISTEN_GUEST:
                initUserInfo();
                break;
            case ToolMessageHelper.AFTER_GUEST_LOGIN:
                
                saveUserInfo();
                // Captured only when no URL is saved yet, so a repeated login cannot overwrite it
                // with the shop URL.
                if (savedWebViewUrl == null) savedWebViewUrl = ExtConfig.WEBVIEWURL;
                ExtConfig.WEBVIEWURL = ExtConfig.BUCKETROOTURL + "free/shop/index.html";
                // Registered only after saveUserInfo has set curUserBean, and unregistered on
                // clear, so the switch handler runs only while a guest is logged in.
                RegisterSelf(this, new ushort[] { ToolMessageHelper.SYSTEM_CONFIG_DATA_SWITCH });
                // The LOAD_PANEL message carries the user type, which is 1 for a guest.
                SendMsg(
    new ContextMessage(ToolMessageHelper.CHANGE_BROWSER_PAGE, 
        new IntegerMessage(ToolMessageHelper.LOAD_PANEL,curUserBean.type)));
                break;
            case ToolMessageHelper.USER_DATA_CLEAR_DEL:
                clearCurUserInfo();
                if (savedWebViewUrl != null)
                {
                    ExtConfig.WEBVIEWURL = savedWebViewUrl;
                    savedWebViewUrl = null;
                }
                Debug.Log("ExtConfig.WEBVIEWURL = "+ ExtConfig.WEBVIEWURL);
                UnRegisterSelf(this, new ushort[] { ToolMessageHelper.SYSTEM_CONFIG_DATA_SWITCH });

                break;
            case ToolMessageHelper.RECIEVE_USER_GUEST_LOGIN_INFO:
                EventMessage em = (msg as EventMessage);
                // The reply goes into the caller's first slot: the current user object, or null
                // when none is loaded.
                em.datas[0] = data != null ? data.Value : null;
                em.callback(em.datas);
                break;
            case ToolMessageHelper.SET_NEEDONLYWIFI:
                string onlyWifi = (msg as StringMessage).value;
                if (curUserBean != null)
                {
                    // Convert.ToInt32 turns "0" or "1" into 0 or 1 and throws on non-numeric text;
                    // the guest's key is "guestONLYWIFI". Ignored with no user loaded.
                    curUserBean.isonlywifi = System.Convert.ToInt32(onlyWifi);
                    Debug.LogWarning("isonleywifi  setting = " + onlyWifi );
                   
                    PlayerPrefs.SetInt(curUserBean.unionid + "ONLYWIFI", curUserBean.isonlywifi);
                }
                break;
            case ToolMessageHelper.SYSTEM_CONFIG_DATA_SWITCH:
                PlayerPrefsBean bean = (msg as ObjectMessage).value as PlayerPrefsBean;
                Debug.LogWarning("SystemConfigDataSwitch");
                // Only the "OnlyWiFiDown" key is mirrored onto the user and PlayerPrefs; other
                // keys are ignored.
                if (bean.Key.Equals("OnlyWiFiDown"))
                {
                    curUserBean.isonlywifi = bean.IntValue;
                    Debug.LogWarning("isonleywifi  setting = " + curUserBean.unionid + "ONLYWIFI");
                    PlayerPrefs.SetInt(curUserBean.unionid + "ONLYWIFI", curUserBean.isonlywifi);
                }
                break;
            case ToolMessageHelper.GET_OUTSIDE_USER_HEADIMG:
                ResloadInfo info = (msg as ObjectMessage).value as ResloadInfo;
                // The texture is applied only when the resource tag contains "@texture".
                if (info.Tag.Contains("@texture"))
                {
                    curUserBean.headImgTexture = info.data as Texture2D;
                }
                break;
            // These IDs do nothing; of them only 18108 is in the registered list.
            case 18108:
                break;
            case 18109:
                break;
            case 18112:
                break;
            case 18114:
                
                break;

            default:
                break;
        }



        return true;
    }

    // Use this for initialization
    void Start ()
    {


    }
	
	/// <summary>
	/// With no last user found nothing is set or sent; the Wi-Fi-only setting defaults to 1 when
	/// never stored for this unionid.
	/// </summary>
	public void initUserInfo()
    {
        curUserBean = DBHelper.GetLastUser(1);
        if (curUserBean != null)
        {
            //读取本地设置
            curUserBean.isonlywifi = PlayerPrefs.GetInt(curUserBean.unionid + "ONLYWIFI", 1);
            data = new DataBase("userbean", curUserBean);
            SendMsg(new ObjectMessage(ToolMessageHelper.INIT_USER_INFO, curUserBean));
        }
    }

    void saveUserInfo()
    {
        Debug.Log("saveUserinfo guestinfo");
        // Always builds a fresh guest record with unionid "guest", lastuser 1 and type 1, and
        // reuses an existing DataBase wrapper rather than making another.
        curUserBean = new UserInfoBean();
        curUserBean.unionid = "guest";
        curUserBean.lastuser = 1;
        curUserBean.type = 1;
        curUserBean.isonlywifi = PlayerPrefs.GetInt(curUserBean.unionid + "ONLYWIFI", 1);
        DBHelper.CreateUserinfo(curUserBean);
        if (data != null)
        {
            data.Value = curUserBean;
        }
        else
        {
            data = new DataBase("userbean", curUserBean);
        }
        

        Debug.Log("saveUserinfo guestinfo");
        CreateUserConfigdataOrder(curUserBean);
    }

    /// <summary>
    /// A no-op when nothing is loaded; curUserBean itself is left in place.
    /// </summary>
    public void clearCurUserInfo()
    {
        if (data == null) return;
        UserInfoBean olduser = data.Value as UserInfoBean;
        data.Value = null;
       
        data = null;
    }

    StreamDataOrder CreateUserConfigdataOrder(UserInfoBean bean)
    {
        Debug.Log("CreateUserConfigdataOrder");
        StreamDataOrder order = new StreamDataOrder();
        order.CreatorID = gameObject.name + "@icon";
        ResloadInfo info = new ResloadInfo();
        info.type = InfoType.TextureInfo;
        info.taskType = TaskType.StreamDataTask;
        info.url = bean.headimgurl;
        info.Tag += "@userhead";
        order.needhandleRes.Add(info);
        order.autoAssignTask = true;
        order.autoStartTask = true;
        order.updateOrderTargetMsgID.Add(ToolMessageHelper.GET_OUTSIDE_USER_HEADIMG);
        order.updateOrderTargetMsgID.Add(UICommonMessage.UPDATE_USER_INFO);
        SendMsg(new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, order));
        return order;
    }


    // Update is called once per frame
    void Update ()
    {
		
	}
}
