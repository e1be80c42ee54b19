/*
 * Third-party login through the WeChat SDK on Android, where install state and authorization
 * results are handled in receiveCode. init sets up the SDK and asks whether WeChat is installed;
 * an installed result enables login and adds the third-party type to usertypelist. A login
 * launches the SDK, and the code it returns is exchanged for an access token and then for the
 * user's profile. The profile is saved as a UserInfoBean and followed by an executed-login
 * message. Resuming a session instead turns a stored refresh token into a fresh access token
 * before the same profile request. The refreshtoken field is shared by these paths and is
 * overwritten with each refresh token the server returns.
 */
using ObdaZa;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WXUserWidget : UserWidgetBase
{
    /// <summary>
    /// Stays false until receiveCode gets the installed code; login does nothing while it is false.
    /// </summary>
    private bool isinstalled;

    /// <summary>
    /// *微信code
    /// </summary>
    private string wxcode = "YOUR_WX_CODE";
    private string tokenrefresh = "YOUR_REFRESH_TOKEN";
    private string refreshtoken = "";
    /// <summary>
    /// Seconds since the Unix epoch as a string, set each time a profile is saved.
    /// </summary>
    private string tokenReqtime = "";

    public WXUserWidget()
    {
        type = UserType.ThirdPartyUser;
    }

    public override void init()
    {
        initWeChatLogin();
        SendMsg(new MessageBase(UserEvent.EVENT_LISTEN_WEIXIN));
        isInstallWeChat();
        initialized = true;
    }

    public override void loginlast(string refreshtoken)
    {
        loglastWX(refreshtoken);
    }

    /// <summary>
    /// *获取AccessToken
    /// </summary>
    public override void getToken()
    {
        // Exchanges the current wxcode for tokens. For each token entry it requests the WeChat
        // user-info bean and writes that entry's refresh token both to the field and onto the
        // returned bean.
        SendMsg(new NetMessage(NetEventType.EVENT_DOWNLOAD_WXTOKEN, wxcode,
                data =>
                {
                    foreach (ResponseBean.wxAccessTokenBean ufb in (List<ResponseBean.wxAccessTokenBean>)data)
                    {
                        EventMessage msg = new EventMessage(UserEvent.EVENT_GET_WXUSERINFO,
                            datas =>
                            {
                                var _userinfobean = datas[0] as UserInfoBean;
                                refreshtoken = ufb.refresh_token;
                                _userinfobean.refreshtoken = ufb.refresh_token;

                            }
                        );
                        SendMsg(msg);
                    }
                }
            ));

    }

    public override void UpdateUserSetting(string setting)
    {
        SendMsg(new StringMessage(UserEvent.EVENT_UPDATE_CONFIGINFO_WXUSER, setting));
    }

    /// <summary>
    /// *请求刷新用户信息
    /// </summary>
    public override void reqUserInfo()
    {
        // Nothing happens until a login or resumed session has supplied a refresh token.
        if (string.IsNullOrEmpty(refreshtoken))
            return;
        // This is a two-step chain: the refresh token yields a new access token and openid, and
        // those yield the profile. The returned refresh token replaces the field before the
        // profile request is sent.
        SendMsg(new NetMessage(NetEventType.EVENT_DOWNLOAD_WXReftoken, refreshtoken,
            data =>
            {
                foreach (ResponseBean.refreshTokenBean ufb in (List<ResponseBean.refreshTokenBean>)data)
                {
                    RequestBean.wxreqUserInfo postreq = new RequestBean.wxreqUserInfo();
                    postreq.access_token = ufb.access_token;
                    postreq.openid = ufb.openid;
                    refreshtoken = ufb.refresh_token;

                    SendMsg(new NetMessage(NetEventType.EVENT_DOWNLOAD_UserInfo, postreq,
                        userdata =>
                        {
                            foreach (ResponseBean.wxreqUserInfoBean uinfo in (List<ResponseBean.wxreqUserInfoBean>)userdata)
                            {
                                saveUserinfo(uinfo);
                            }
                        }
                    ));
                }
            }));
    }

    /// <summary>
    /// *登录
    /// </summary>
    public override void login()
    {
        // Without an earlier installed result this call silently does nothing.
        if (isinstalled)
        {
            WeChatLogin();
        }
    }

    /// <summary>
    /// *退出
    /// </summary>
    public override void logout()
    {
        SendMsg(new MessageBase(UserEvent.EVENT_LOGIN_OUT_WXUSER));
    }

    public override void logup()
    {
        
    }

    public override void getUserData(Action<object[]> onfinish, object userdata)
    {
        var msg = new EventMessage(UserEvent.EVENT_GET_WXUSERINFO, onfinish, userdata);
        SendMsg(msg);
    }

    #region WxLogin

    /// <summary>
    /// *初始化SDK
    /// </summary>
    void initWeChatLogin()
    {
        // init calls this before the install check, using the app id from ExtConfig.
        AndroidHelper.initWeChat(ExtConfig.WX_APPID);
    }

    /// <summary>
    /// *初始化已安装
    /// </summary>
    void isInstallWeChat()
    {

        Debug.Log("isInstallWeChat");

        AndroidHelper.isInstallWeChat();

    }

    /// <summary>
    /// *接受code
    /// </summary>
    /// <param name="code"></param>
    public void receiveCode(string code)
    {
        Debug.Log(code);
        // Status codes are checked before the string is treated as an authorization code. Each of
        // the six error codes sends the same auth-denied message.
        if (code.Equals(WXStateCode.NOT_INSTALL))
        {
            isinstalled = false;
        }
        else if (code.Equals(WXStateCode.INSTALL))
        {
            isinstalled = true;
            // Reads the list init stored, appends ThirdPartyUser and writes it back, so a second
            // installed code appends it again.
            var userTypeList=new DataBase("usertypelist");
            var userTypes = new List<UserType>();
            userTypes.AddRange(userTypeList.Value as UserType[]);
            userTypes.Add(UserType.ThirdPartyUser);
                
            userTypeList.Value=userTypes.ToArray();
            SendMsg(new IntegerMessage(UIEvent.EVENT_UPDATE_PANEL_SET_ACTIVE,(int)PopContentType.Wx));
        }
        else if (code.Equals(WXStateCode.ERR_AUTH_DENIED))
        {
            SendMsg(new MessageBase(UserEvent.EVENT_WX_AUTH_DENIED));
        }
        else if (code.Equals(WXStateCode.ERR_USER_CANCEL))
        {
            SendMsg(new MessageBase(UserEvent.EVENT_WX_AUTH_DENIED));
        }
        else if (code.Equals(WXStateCode.ERR_SENT_FAILED))
        {
            SendMsg(new MessageBase(UserEvent.EVENT_WX_AUTH_DENIED));
        }
        else if (code.Equals(WXStateCode.ERR_BAN))
        {
            SendMsg(new MessageBase(UserEvent.EVENT_WX_AUTH_DENIED));
        }
        else if (code.Equals(WXStateCode.ERR_COMM))
        {
            SendMsg(new MessageBase(UserEvent.EVENT_WX_AUTH_DENIED));
        }
        else if (code.Equals(WXStateCode.ERR_UNSUPPORT))
        {
            SendMsg(new MessageBase(UserEvent.EVENT_WX_AUTH_DENIED));
        }
        else if (!code.Equals("") && code != null)
        {
            // Any other non-empty string is taken as an authorization code, stored, and exchanged
            // at once.
            wxcode = code;
            RequsetWX();
        }
    }

    /// <summary>
    /// *向微信请求
    /// </summary>
    void RequsetWX()
    {
        Debug.Log("RequsetWX");

        // Same token exchange as getToken, but each profile is saved and then reported to
        // UserInfoController as an executed third-party login, which sets its userType.
        SendMsg(new NetMessage(NetEventType.EVENT_DOWNLOAD_WXTOKEN, wxcode,
                data =>
                {
                    Debug.Log("reqAccessToken finish");
                    foreach (ResponseBean.wxAccessTokenBean ufb in (List<ResponseBean.wxAccessTokenBean>) data)
                    {
                        Debug.Log("datas foreach");
                        RequestBean.wxreqUserInfo postreq = new RequestBean.wxreqUserInfo();
                        postreq.access_token = ufb.access_token;
                        postreq.openid = ufb.openid;
                        refreshtoken = ufb.refresh_token;

                        SendMsg(new NetMessage(NetEventType.EVENT_DOWNLOAD_UserInfo, postreq,
                            userdata =>
                            {
                                Debug.Log("reqUserInfo finish");
                                foreach (ResponseBean.wxreqUserInfoBean uinfo in
                                    (List<ResponseBean.wxreqUserInfoBean>) userdata)
                                {
                                    saveUserinfo(uinfo);
                                    SendMsg(new ContextMessage(UserEvent.EVENT_EXECUTE_LOGIN,
                                        new IntegerMessage(UserEvent.EVENT_LOGIN_IN, (int) UserType.ThirdPartyUser)));
                                }
                            }
                        ));
                    }
                }));
    }

    /// <summary>
    /// *使用上次的token
    /// </summary>
    /// <param name="token"></param>
    void loglastWX(string token)
    {
        // The login is reported to the controller before any network call, so login handling goes
        // ahead whatever the refresh request returns. The profile is saved later, when the chain
        // completes.
        refreshtoken = token;
        SendMsg(new MessageBase(UIEvent.RECALL_OUTLOGIN_PANEL));
        SendMsg(new ContextMessage(UserEvent.EVENT_EXECUTE_LOGIN,
            new IntegerMessage(UserEvent.EVENT_LOGIN_IN, (int) UserType.ThirdPartyUser)));
        SendMsg(new NetMessage(NetEventType.EVENT_DOWNLOAD_WXReftoken, refreshtoken,
            data =>
            {
                foreach (ResponseBean.refreshTokenBean ufb in (List<ResponseBean.refreshTokenBean>) data)
                {
                    RequestBean.wxreqUserInfo postreq = new RequestBean.wxreqUserInfo();
                    postreq.access_token = ufb.access_token;
                    postreq.openid = ufb.openid;
                    refreshtoken = ufb.refresh_token;

                    SendMsg(new NetMessage(NetEventType.EVENT_DOWNLOAD_UserInfo, postreq,
                        userdata =>
                        {
                            foreach (ResponseBean.wxreqUserInfoBean uinfo in
                                (List<ResponseBean.wxreqUserInfoBean>) userdata)
                            {
                                saveUserinfo(uinfo);
                            }
                        }
                    ));
                }
            }));
    }
    
    void saveUserinfo(ResponseBean.wxreqUserInfoBean wxub)
    {
        Debug.Log("saveUserinfo");
        // A fresh bean is built on each call, with fields copied one by one from the WeChat
        // response.
        var userinfobean=new UserInfoBean();

        userinfobean.username = wxub.nickname;
        userinfobean.unionid = wxub.unionid;
        userinfobean.headimgurl = wxub.headimgurl;
        userinfobean.Country = wxub.country;

        // TotalSeconds is a double, so the fractional part is kept in the string.
        tokenReqtime = "" + DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        // The refresh token and lasttime are written only when a token is known; otherwise
        // lasttime stays unset on this bean.
        if (!string.IsNullOrEmpty(refreshtoken))
        {
            userinfobean.refreshtoken = refreshtoken;
            userinfobean.lasttime = tokenReqtime;
        }

        userinfobean.Sex = wxub.sex;
        userinfobean.Province = wxub.province;
        // Privileges are appended item by item to the bean's Privilege list, and a null privilege
        // array throws here.
        for (int i = 0; i < wxub.privilege.Length; i++)
        {
            userinfobean.Privilege.Add(wxub.privilege[i]);
        }

        SendMsg(new ObjectMessage(18098,userinfobean));
    }
    
    /// <summary>
    /// *调用微信登录
    /// </summary>
    public void WeChatLogin()
    {
        // RECALL_OUTLOGIN_PANEL is sent before the native login call, whose result returns later
        // through receiveCode.
        SendMsg(new MessageBase(UIEvent.RECALL_OUTLOGIN_PANEL));

        AndroidHelper.WeChatLogin();

    }

    #endregion
}
