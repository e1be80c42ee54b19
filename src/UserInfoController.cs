/*
 * Routes user messages. It creates the per-type user widgets in init according to the channel id
 * and forwards each request to the widget for the relevant type. userType holds the type that is
 * currently logged in, with -999 meaning none. It is set by a resumed login or by an executed
 * login reported through EVENT_EXECUTE_LOGIN, and reset on logout. init also stores the list of
 * selectable user types in DataBase under usertypelist, which WXUserWidget extends when WeChat
 * reports it is installed.
 */
using ObdaZa;
using UnityEngine;

public class UserInfoController : UserControllerBase
{
    private bool initialized;
    private int userType = -999;

    private void Awake()
    {
        msgids = new ushort[]
        {
            UserEvent.EVENT_INIT,
            UserEvent.EVENT_GETTOKEN,
            UserEvent.EVENT_EXECUTE_LOGIN,
            UserEvent.EVENT_LOGIN_IN,
            UserEvent.EVENT_LOGOUT,
            UserEvent.EVENT_LOGUP,
            UserEvent.EVENT_GETUSERDATA,
            UserEvent.EVENT_LOGIN_LAST,
            UserEvent.EVENT_REQUEST_USERINFO,
        };
        name = "UserInfoController";
        RegisterSelf(this, msgids);
        ConvertInstance();
    }

    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case UserEvent.EVENT_INIT:
                init();
                break;
            case UserEvent.EVENT_GETTOKEN:
                // Token, login and logup requests carry the target type as an integer in the
                // message; user-info requests and logout use the stored userType.
                GetUserWidget((msg as IntegerMessage).value).getToken();
                break;
            case UserEvent.EVENT_REQUEST_USERINFO:
                GetUserWidget(userType).reqUserInfo();
                break;
            case UserEvent.EVENT_LOGIN_IN:
                // A login request is ignored while someone is logged in. userType is not set here
                // but later, when handleData sees the executed login.
                if (userType == -999)
                {
                    GetUserWidget((msg as IntegerMessage).value).login();
                }

                break;
            case UserEvent.EVENT_LOGIN_LAST:
                var beanlast = (msg as ObjectMessage).value as UserInfoBean;
                // The stored bean's type picks the widget and its refresh token is passed on.
                // userType is set right away, before any network reply.
                GetUserWidget(beanlast.type).loginlast(beanlast.refreshtoken);
                userType = beanlast.type;
                break;
            case UserEvent.EVENT_LOGOUT:
                GetUserWidget(userType).logout();
                // After logout the type returns to -999 and the main scene is loaded again.
                userType = -999;
                SendMsg(new ObjectMessage(SceneEvent.EVENT_LOAD, new SceneBean("mainSceneugui",SceneType.inbulid)));
                break;
            case UserEvent.EVENT_LOGUP:
                GetUserWidget((msg as IntegerMessage).value).logup();
                break;
            // Replies through the callback with the current type, which is -999 when nobody is
            // logged in.
            case UserEvent.EVENT_GETUSERDATA:
                (msg as EventMessage).callback(new object[] { userType });
                break;
            case UserEvent.EVENT_EXECUTE_LOGIN:
                handleData(msg);
                break;
        }

        return true;
    }

    private void init()
    {
        switch (ExtConfig.channelid)
        {
            case -1:
                // Channel -1 offers only admin and logs in at once. Channels 0 and 1 create the
                // third-party widget without listing it; it joins usertypelist only when WeChat
                // reports installed. Other channel ids create no widget and store no list.
                CreateUserWidget(UserType.AdminUser).login();
                new DataBase("usertypelist", new UserType[]{UserType.AdminUser});                
                break;
            case 0:
                CreateUserWidget(UserType.GuestUser);
                CreateUserWidget(UserType.ThirdPartyUser);
                CreateUserWidget(UserType.AdminUser);
                new DataBase("usertypelist", new UserType[] { UserType.AdminUser,UserType.GuestUser });
                break;
            case 1:
                CreateUserWidget(UserType.GuestUser);
                CreateUserWidget(UserType.ThirdPartyUser);
                new DataBase("usertypelist", new UserType[] { UserType.GuestUser });
                break;
            case 2:
                CreateUserWidget(UserType.GuestUser);
                new DataBase("usertypelist", new UserType[] { UserType.GuestUser });
                break;
            case 3:
                CreateUserWidget(UserType.ThirdPartyUser);
                new DataBase("usertypelist", new UserType[] { UserType.ThirdPartyUser });
                break;
        }
        // MainLayerUI's 15050: the login buttons show if no last user was logged in above.
        SendMsg(new MessageBase(15050));
    }

    /// <summary>
    /// Entry point for WeChat results. The cast assumes the channel created a third-party widget.
    /// </summary>
    public void receiveWXCode(string code)
    {
        (GetUserWidget((int)UserType.ThirdPartyUser) as WXUserWidget).receiveCode(code);
    }

    private void handleData(MessageBase msg)
    {
        // EVENT_EXECUTE_LOGIN wraps the real message in a ContextMessage. Only an inner
        // EVENT_LOGIN_IN is handled: it sets userType from its integer before DEAL_LOGIN_DATA is
        // sent.
        var _msg = msg as ContextMessage;
        switch (_msg.value.msgID)
        {
            case UserEvent.EVENT_LOGIN_IN:
                Debug.Log("login");
                userType = (_msg.value as IntegerMessage).value;
                SendMsg(new MessageBase(LogicEvent.DEAL_LOGIN_DATA));
                break;
        }
    }
}
