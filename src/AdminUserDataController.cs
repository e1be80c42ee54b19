/*
 * Keeps the current user record for the rest of the app. Through the message bus it loads the last
 * stored user, creates a fixed admin user, clears the shared data, hands the user out through a
 * callback and stores the only-Wi-Fi preference in PlayerPrefs. Other code receives the DataBase
 * wrapper in data, while curUserBean is the object that gets edited. SystemConfigMsg is registered
 * only after a save and is removed again on delete, so config changes reach this controller only
 * while the admin user exists.
 */
using ObdaZa;
using System;

using UnityEngine;

public class AdminUserDataController : DataControllerBase
{
    /// <summary>
    /// Wrapper named "userbean" around curUserBean. It is reused across saves, so anything already
    /// holding it sees the new value.
    /// </summary>
    DataBase data;
    UserInfoBean curUserBean;// Admin user
    void Awake()
    {
        msgids = new ushort[]{
            msgIDDefine.UserDataInitMsg,
            msgIDDefine.UserDataSaveMsg,
            msgIDDefine.UserDataDelMsg,
            msgIDDefine.UserInfoReqMsg,
            msgIDDefine.UserInfoSystemMsg,
            msgIDDefine.UserInfoReqDataMsg,
            msgIDDefine.UserInfoSettingMsg
        };
        RegisterSelf(this, msgids);
        ConvertInstance();
    }

    override public bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case msgIDDefine.UserDataInitMsg:
                initUserInfo();
                break;
            case msgIDDefine.UserDataSaveMsg:
                saveUserInfo();
                RegisterSelf(this, new ushort[] { msgIDDefine.SystemConfigMsg });
                // Sent after the save above, so the type comes from the new admin record, which is
                // always 0.
                SendMsg(new ContextMessage(msgIDDefine.ChangeUserType, new IntegerMessage(msgIDDefine.UserTypeResult, curUserBean.type)));
                break;
            case msgIDDefine.UserDataDelMsg:
                clearCurUserInfo();
                UnRegisterSelf(this, new ushort[] { msgIDDefine.SystemConfigMsg });
                break;
            case msgIDDefine.UserInfoReqMsg:
                break;
            case msgIDDefine.UserInfoReqDataMsg:
                EventMessage eventMsg = msg as EventMessage;
                // The result is written into the caller's array rather than returned, so slot 0
                // must already exist. The value is null when no user has been loaded or after a
                // delete.
                eventMsg.datas[0] = data != null ? data.Value : null;
                eventMsg.callback(eventMsg.datas);
                break;
            case msgIDDefine.UserInfoSettingMsg:
                string onlyWifi = (msg as StringMessage).value;
                if (curUserBean != null)
                {
                    // Convert.ToInt32 gives 0 for a null string and throws FormatException on
                    // non-numeric text.
                    curUserBean.isonlywifi = Convert.ToInt32(onlyWifi);
                    // The preference key is the union id followed by ONLYWIFI, for example
                    // "adminONLYWIFI" for the saved admin user.
                    PlayerPrefs.SetInt(curUserBean.unionid + "ONLYWIFI", curUserBean.isonlywifi);
                }
                break;
            case msgIDDefine.SystemConfigMsg:
                PlayerPrefsBean playerPrefsConfigBean = (msg as ObjectMessage).value as PlayerPrefsBean;
                Debug.LogWarning("SystemConfigDataSwitch");
                // Only the OnlyWiFiDown key changes anything; every other config key is logged and
                // ignored.
                if (playerPrefsConfigBean.Key.Equals("OnlyWiFiDown"))
                {
                    curUserBean.isonlywifi = playerPrefsConfigBean.IntValue;
                    Debug.LogWarning("isonleywifi  setting = " + curUserBean.unionid + "ONLYWIFI");
                    PlayerPrefs.SetInt(curUserBean.unionid + "ONLYWIFI", curUserBean.isonlywifi);
                }

                break;
            case msgIDDefine.UserInfoViewMsg:
                break;
            case msgIDDefine.UserInfoDataOutMsg:
                break;
            case msgIDDefine.UserInfoDelViewMsg:
                break;
        }
        return true;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    //init user Informations
    public void initUserInfo()
    {
        curUserBean = DBHelper.GetLastUser();
        if (curUserBean != null)
        {
            // A missing key reads as 1. If GetLastUser returned null, nothing here changes,
            // including data.
            curUserBean.isonlywifi = PlayerPrefs.GetInt(curUserBean.unionid + "ONLYWIFI", 1);
            data = new DataBase("userbean", curUserBean);
            SendMsg(new ObjectMessage(msgIDDefine.UserInfoSetMsg, curUserBean));

        }
    }
    //save user Informations
    void saveUserInfo()
    {
        Debug.Log("saveUserinfo admin");
        curUserBean = new UserInfoBean();
        curUserBean.unionid = "admin";
        curUserBean.lastuser = 1;
        curUserBean.type = 0;
        curUserBean.isonlywifi = PlayerPrefs.GetInt(curUserBean.unionid + "ONLYWIFI", 1);
        DBHelper.CreateUserinfo(curUserBean);
        if (data != null)
        {
            data.Value = curUserBean;
        }
        else
        {
            data = new DataBase("userbean", curUserBean);
            Debug.Log("saveUserinfo curUserBean");
        }
        Debug.Log("saveUserinfo admin");
    }
    //clear user Informations
    public void clearCurUserInfo()
    {
        if (data != null)
        {
            // The value is cleared before the reference is dropped, so holders of the old wrapper
            // see null. curUserBean is left as it was.
            data.Value = null;
        }
        data = null;
    }

}
