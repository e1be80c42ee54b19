/*
 * Turns three bus messages into token and user-info web requests: exchange a code for an access
 * token, refresh a token, and fetch user info. Each request goes through a WebHelper call that is
 * passed this component's instance id as a string. Each request method wraps the caller's callback
 * in a typed handler. An empty response list, or a nonzero errcode on the first entry, becomes a
 * MessageException that holds the original message and this controller's node for its id, and is
 * passed to HandleError; any other response list goes whole to the callback.
 */
using ObdaZa;
using System.Collections.Generic;
using System.Net.Mail;
using System.Net.Mime;
using UnityEngine;

public class NetWXUserController : NetControllerBase
{
    private void Awake()
    {
        msgids = new ushort[] {  9007,  NetEventType.EVENT_DOWNLOAD_WXTOKEN, NetEventType.EVENT_DOWNLOAD_UserInfo,NetEventType.EVENT_DOWNLOAD_WXReftoken
        };
        RegisterSelf(this, msgids);
        ConvertInstance();
    }

    /// <summary>
    /// The result is true for every id. The parameters are cast with as, so a param of the wrong
    /// type reaches the request method as null.
    /// </summary>
    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case NetEventType.EVENT_DOWNLOAD_WXTOKEN:
                {
                    NetMessage message = msg as NetMessage;
                    reqAccessToken(msg, message.param as string, message.callback);
                    break;
                }
            case NetEventType.EVENT_DOWNLOAD_WXReftoken:
                {
                    NetMessage message = msg as NetMessage;
                    refreshToken(msg, message.param as string, message.callback);
                    break;
                }
            case NetEventType.EVENT_DOWNLOAD_UserInfo:
                {
                    NetMessage message = msg as NetMessage;
                    reqUserInfo(msg,message.param as RequestBean.wxreqUserInfo, message.callback);
                    break;
                }
            case 9007:
                {
                
                    break;
                }
        }
        return true;
    }


    public void reqAccessToken(MessageBase msg, string wxcode, System.Action<object> callback)
    {
        // appid and secret come from ExtConfig. The code is the only field the caller supplies.
        RequestBean.wxAccessTokenBean b = new RequestBean.wxAccessTokenBean();
        b.appid = ExtConfig.WX_APPID;
        b.code = wxcode;
        b.secret = ExtConfig.WX_SECRET;

        System.Action <List<ResponseBean.wxAccessTokenBean>>a = new System.Action<List<ResponseBean.wxAccessTokenBean>>((List<ResponseBean.wxAccessTokenBean> ufbs) =>
        {
            // Count is tested before ufbs[0] is read, so an empty list takes the error path
            // instead of throwing. Only the first entry's errcode is checked, and every entry is
            // then passed to the callback.
            if (ufbs.Count == 0 || ufbs[0].errcode!=0)
            {
                MessageException me = new MessageException();
                me.errorentry = new ErrorHandleEntry();
                me.errorentry.errormsg = msg;
                // GetSelfNode is looked up with the message's own id, so the error is tied to the
                // request that failed.
                me.errorentry.errornode = GetSelfNode(msg.msgID);
                HandleError(me);
            }
            else
            {
                callback(ufbs);
            }
        });
        // GetInstanceID is the Unity object id, converted to a string to become the first
        // WebHelper argument.
        WebHelper.wxreqAccessToken<RequestBean.wxAccessTokenBean, ResponseBean.wxAccessTokenBean>(GetInstanceID().ToString(), b, a);
    }
    public void refreshToken(MessageBase msg, string refreshtoken, System.Action<object> callback)
    {
        // The refresh request sets only appid and refresh_token; unlike reqAccessToken, it sets no
        // secret.
        RequestBean.refreshTokenBean b = new RequestBean.refreshTokenBean();
        b.appid = ExtConfig.WX_APPID;
        b.refresh_token = refreshtoken;
     

        System.Action<List<ResponseBean.refreshTokenBean>> a = new System.Action<List<ResponseBean.refreshTokenBean>>((List<ResponseBean.refreshTokenBean> ufbs) =>
        {
            if (ufbs.Count == 0 || ufbs[0].errcode != 0)
            {
                MessageException me = new MessageException();
                me.errorentry = new ErrorHandleEntry();
                me.errorentry.errormsg = msg;
                me.errorentry.errornode = GetSelfNode(msg.msgID);
                HandleError(me);
            }
            else
            {
                callback(ufbs);
            }
        });
        WebHelper.wxrefreshToken<RequestBean.refreshTokenBean, ResponseBean.refreshTokenBean>(GetInstanceID().ToString(), b, a);
    }
    /// <summary>
    /// The caller supplies a complete request bean, so this method sets no config fields and only
    /// wraps the callback.
    /// </summary>
    public void reqUserInfo(MessageBase msg, RequestBean.wxreqUserInfo wxb, System.Action<object> callback)
    {

        System.Action<List<ResponseBean.wxreqUserInfoBean>> a = new System.Action<List<ResponseBean.wxreqUserInfoBean>>((List<ResponseBean.wxreqUserInfoBean> ufbs) =>
        {
            if (ufbs.Count == 0 || ufbs[0].errcode != 0)
            {
                MessageException me = new MessageException();
                me.errorentry = new ErrorHandleEntry();
                me.errorentry.errormsg = msg;
                me.errorentry.errornode = GetSelfNode(msg.msgID);
                HandleError(me);
            }
            else
            {
                callback(ufbs);
            }
        });
        WebHelper.wxreqUserInfo<RequestBean.wxreqUserInfo, ResponseBean.wxreqUserInfoBean>(GetInstanceID().ToString(), wxb, a);
    }

}
