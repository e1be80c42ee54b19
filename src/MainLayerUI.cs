/*
 * Runs the login screen. A ScrollSnap carousel advances every 3 seconds and wraps after page 3.
 * Login buttons are revealed per available user type. 15050 requests user data and shows the login
 * options when the callback's first value is -999. EVENT_WX_AUTH_DENIED shows them again, and
 * RECALL_OUTLOGIN_PANEL hides both buttons and detaches their handlers. The buttons send
 * EVENT_LOGIN_IN with the chosen UserType.
 */
using ObdaZa;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MainLayerUI : UIControllerBase
{
    ScrollSnap snap;
    private void Awake()
    {
        msgids = new ushort[] { 15050
            ,UIEvent.EVENT_UPDATE_PANEL_SET_ACTIVE
            ,UIEvent.RECALL_OUTLOGIN_PANEL
            ,UserEvent.EVENT_WX_AUTH_DENIED
            };
        RegisterSelf(this, msgids);
    }
    private void Start()
    {
        snap = GetUI("Panel/ScrollSnap").GetComponent<ScrollSnap>();
        // First call after 3 s, then every 3 s. The method is looked up by its name string, so
        // renaming changeImage needs this string changed too.
        InvokeRepeating("changeImage", 3, 3);
    }
    void changeImage()
    {
        // Page 3 is treated as the last page, so the carousel cycles 0, 1, 2, 3, 0.
        if(snap.CurrentPage()==3)
        {
            snap.ChangePage(0);
        }
        else
        {
            snap.NextScreen();
        }
    }
    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case 15050:
                {
                    SendMsg(new EventMessage(UserEvent.EVENT_GETUSERDATA, (objs) =>
                    {
                        // objs[0] must be a boxed int. For any value other than -999 the buttons
                        // are left as they are.
                        if((int)objs[0]==-999)
                        {
                            show();
                        }
                    }));
                }
                break;
            case UIEvent.EVENT_UPDATE_PANEL_SET_ACTIVE:
                // Value 1 reveals the guest button and 2 the WX button. Value 0 and any other
                // value change nothing.
                switch ((msg as IntegerMessage).value)
                {
                    case 0:
                        break;
                    case 1:
                        GetUI("Panel/GuestLoginButton").show();
                        break;
                    case 2:
                        GetUI("Panel/WXLoginButton").show();
                        break;
                }
                break;
            case UIEvent.RECALL_OUTLOGIN_PANEL:
                {
                    Debug.Log("mainmenuLoggedin");
                    GetUI("Panel/WXLoginButton").hide();
                    GetUI("Panel/GuestLoginButton").hide();
                    // Detaches the handlers that show attached, so the hidden buttons stop sending
                    // login messages.
                    GetUI("Panel/WXLoginButton").GetComponent<Button>().onClick.RemoveListener(WXLogin);
                    GetUI("Panel/GuestLoginButton").GetComponent<Button>().onClick.RemoveListener(GuestLogin);
                }
                break;
            case UserEvent.EVENT_WX_AUTH_DENIED:
                show();
                break;
        }
        return true;
    }

    public void show() 
    {
        GetUI("Panel/WXLoginButton").GetComponent<Button>().onClick.AddListener(WXLogin);
        GetUI("Panel/GuestLoginButton").GetComponent<Button>().onClick.AddListener(GuestLogin);
        // Reads the "usertypelist" entry as UserType[]. GuestUser reveals the guest button,
        // ThirdPartyUser reveals the WX button, and admin and account types reveal nothing.
        DataBase typedatebase = new DataBase("usertypelist");
        UserType[] typelist = (typedatebase.Value as UserType[]);
        foreach (UserType type in typelist)
        {
            switch (type)
            {
                case UserType.AdminUser:
                    break;
                case UserType.AccountUser:
                    break;
                case UserType.GuestUser:
                    GetUI("Panel/GuestLoginButton").show();
                    break;
                case UserType.ThirdPartyUser:
                    GetUI("Panel/WXLoginButton").show();
                    break;
            }
        }
    }
    public void WXLogin()
    {
        SendMsg(new IntegerMessage(UserEvent.EVENT_LOGIN_IN, (int)UserType.ThirdPartyUser));
    }
    public void GuestLogin()
    {
        SendMsg(new IntegerMessage(UserEvent.EVENT_LOGIN_IN, (int)UserType.GuestUser));
    }
    public void AdminLogin()
    {
        SendMsg(new IntegerMessage(UserEvent.EVENT_LOGIN_IN, (int)UserType.AdminUser));
    }
    protected override void OnDestroy()
    {
        // Stops the repeating changeImage calls before the base teardown runs.
        CancelInvoke();
        base.OnDestroy();
    }
}
