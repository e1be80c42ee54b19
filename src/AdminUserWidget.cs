/*
 * User widget for the admin type, which turns each action into a message sent through SendMsg.
 * init must run first to send the listen message. login is guarded by the logged flag, so repeated
 * calls send the admin login message only once. logout clears that flag, so a later login goes
 * through again.
 */
using System;
using ObdaZa;
using UnityEngine;
public class AdminUserWidget : UserWidgetBase
{
    public AdminUserWidget()
    {
        type = UserType.AdminUser;
    }
    public override void init()
    {
        SendMsg(new MessageBase(UserEvent.EVENT_LISTEN_ADMIN));
        initialized = true;
    }

    public override void UpdateUserSetting(string setting)
    {
        SendMsg(new StringMessage(UserEvent.EVENT_UPDATE_CONFIGINFO_ADMINUSER,setting));
    }

    public override void getToken()
    {

    }

    public override void reqUserInfo()
    {

    }

    public override void loginlast(string refreshtoken)
    {
        login();
    }
    
    public override void login()
    {
        if (logged == 1)
        {
            return;
        }

        logged = 1;
        SendMsg(new MessageBase(UserEvent.EVENT_LOGININ_ADMIN));
        Debug.Log("Admin Login");
    }

    /// <summary>
    /// *管理员退出
    /// </summary>
    public override void logout()
    {
        logged = 0;
        SendMsg(new MessageBase(UserEvent.EVENT_LOGIN_OUT));
    }

    public override void logup()
    {
        
    }

    public override void getUserData(Action<object[]> onfinish, object userdata)
    {
        SendMsg(new EventMessage(UserEvent.EVENT_GET_USERDATA_ADMIN, onfinish, userdata));
    }

}
