/*
 * User widget for the guest type, which forwards each action as a message through SendMsg. Unlike
 * the admin widget, login has no guard: each call sends RECALL_OUTLOGIN_PANEL and then the guest
 * login message, so repeated calls send both again. Token and user-info requests, and logup, do
 * nothing here.
 */
using System;
using ObdaZa;
using UnityEngine;

public class GuestUserWidget : UserWidgetBase
{
    public GuestUserWidget()
    {
        type = UserType.GuestUser;
    }

    public override void init()
    {
        SendMsg(new MessageBase(UserEvent.EVENT_LISTEN_GUEST));
        initialized = true;
    }

    public override void UpdateUserSetting(string setting)
    {
        SendMsg(new StringMessage(UserEvent.EVENT_UPDATE_CONFIGINFO_GUESTUSER,setting));
    }

    public override void loginlast(string refreshtoken)
    {
        login();
    }

    public override void getToken()
    {

    }

    public override void reqUserInfo()
    {

    }

    /// <summary>
    /// *游客登录
    /// </summary>
    public override void login()
    {
        SendMsg(new MessageBase(UIEvent.RECALL_OUTLOGIN_PANEL));
        SendMsg(new MessageBase(UserEvent.EVENT_LOGININ_GUEST));
        Debug.Log("Guest Login");
    }

    /// <summary>
    /// 用户登出
    /// </summary>
    public override void logout()
    {
        SendMsg(new MessageBase(UserEvent.EVENT_LOGIN_OUT_GUEST));
    }

    public override void logup()
    {
        
    }

    public override void getUserData(Action<object[]> onfinish, object userdata)
    {
        SendMsg(new EventMessage(UserEvent.EVENT_GET_USERDATA_GUEST, onfinish, userdata));
    }

}
