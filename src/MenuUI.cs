/*
 * Drives the menu's user header and buttons. init runs from Start and reads the stored "userbean"
 * entry, then fills in the user name, head image and version label and wires the logout, help and
 * QA buttons. If no head texture is cached, init sends a resource load order that names
 * Res_UpdateOrder_Finish_MenuIcon as its target message, and HandleMessage fills in the image when
 * a message with that ID arrives. Logout and the update prompt each wrap their messages in a
 * MsgTransction whose check handler raises a yes/no tips dialog. HandleMessage also reacts to a
 * new-version notice and to a user-null result by re-wiring the version and name buttons.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MenuUI : ObdaZa.UIControllerBase
{
    string setting;

    void Awake()
    {
        setting = "";
        // These are the three IDs that HandleMessage has cases for, and they are registered in
        // Awake, before init runs in Start.
        msgids = new ushort[] { (ushort)ObdaZa.UIMsgID.Res_UpdateOrder_Finish_MenuIcon, (ushort)ObdaZa.UIMsgID.Check_isNewVersion, (ushort)ObdaZa.UIMsgID.Res_UpdateOrder_Finish_UserNull };
        RegisterSelf(this, msgids);
    }
    // Use this for initialization
    void Start()
    {
        init();
    }

    private void init()
    {
        var userData = new ObdaZa.DataBase("userbean");
        // With no stored user bean, init returns here before any listener is added, so the logout,
        // help and QA buttons get no handlers and the version label keeps its scene text.
        if (userData.Value == null)
        {
            return;
        }

        UserInfoBean userBean = userData.Value as UserInfoBean;
        GetUI("content/userdomain/LogoutButton").GetComponent<Button>().onClick.AddListener(logout);
        // A tokenexpired of 0 counts as signed in; any other value shows the login prompt and
        // makes the name clickable, sending message 18033 and then EVENT_LOGOUT.
        if (userBean.tokenexpired == 0)
        {
            GetUI("title/username").GetComponent<Text>().text = userBean.username;
            // A cached headImgTexture is shown at once; otherwise the texture is requested, and
            // the Res_UpdateOrder_Finish_MenuIcon case of HandleMessage sets the image later.
            if (userBean.headImgTexture != null)
            {
                GetUI("title/userimg/img").GetComponent<RawImage>().texture = userBean.headImgTexture as Texture2D;
            }
            else
            {
                CreateUserConfigdataOrder(userBean);
            }
        }
        else
        {
            GetUI("title/username").GetComponent<Text>().text = "点击登录";
            GetUI("title/username").GetComponent<Button>().onClick
                .AddListener(() =>
                {
                    SendMsg(new ObdaZa.MessageBase(18033));
                    SendMsg(new ObdaZa.MessageBase(ObdaZa.UserEvent.EVENT_LOGOUT));
                });
        }

        // PlayerPrefs.GetString returns an empty string for a missing "version" key, so the label
        // then ends right after the prefix.
        GetUI("buttom/versionButton").GetComponentInChildren<Text>().text = string.Format("版本号:{0}", PlayerPrefs.GetString("version"));

        //帮助
        transform.Find("content/userdomain/helpButton").GetComponent<Button>().onClick
            .AddListener(() =>
            {
                SendMsg(new ObdaZa.MessageBase(15074));
            });

        //Q&A
        transform.Find("content/userdomain/QAButton").GetComponent<Button>().onClick
            .AddListener(() =>
            {
                SendMsg(new ObdaZa.MessageBase((ushort)ObdaZa.UIMsgID.QA_Open_Order));
            });

        // The help button already has its listener at this point; for channel 1 with a DISH login
        // it is only hidden.
        if(ObdaZa.ExtConfig.channelid == 1 && userBean.type == (int)ObdaZa.LoginType.DISH)
        {
            transform.Find("content/userdomain/helpButton").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Logout a user
    /// </summary>
    void logout()
    {
        // EVENT_LOGOUT is queued in a transaction, and the onCheck handler clears trans.allow and
        // hands the queued messages to a yes/no tips dialog as its yesmsgs, which ties the logout
        // to the dialog's confirm button.
        var trans = new ObdaZa.MsgTransction();
        trans.AddMessage(new ObdaZa.MessageBase(ObdaZa.UserEvent.EVENT_LOGOUT));
        trans.onCheck += delegate
        {
            trans.allow = false;
            var tipsbean = new ObdaZa.TipsBean();
            tipsbean.buttonNames = new string[2] { "切换", "取消" };
            tipsbean.title = "确认切换？";
            tipsbean.message = "切换帐号会结束子应用的下载";
            tipsbean.yesmsgs = trans.messageQueen.ToArray();

            SendMsg(new ObdaZa.ObjectMessage((ushort)ObdaZa.UIMsgID.Tips_Yesorno_Order, tipsbean));
        };
        trans.Start();
    }

    public override bool HandleMessage(ObdaZa.MessageBase msg)
    {
        switch (msg.msgID)
        {
            case (ushort)ObdaZa.UIMsgID.Res_UpdateOrder_Finish_MenuIcon:
                var tex = (((msg as ObdaZa.ObjectMessage).value as ObdaZa.ResloadInfo).data as Texture2D);
                // All listeners on the name button are cleared before the bean is read again, so
                // each result replaces the handler instead of adding one; a signed-in user ends
                // with no handler on the name.
                GetUI("title/username").GetComponent<Button>().onClick.RemoveAllListeners();
                var userData = new ObdaZa.DataBase("userbean");
                if (userData.Value == null)
                {
                    return true;
                }
                UserInfoBean bean = userData.Value as UserInfoBean;
                if (bean.tokenexpired == 0)
                {
                    GetUI("title/username").GetComponent<Text>().text = bean.username;
                    GetUI("title/userimg/img").GetComponent<RawImage>().texture = tex;
                }
                else
                {
                    GetUI("title/username").GetComponent<Text>().text = "点击登录";
                    GetUI("title/username").GetComponent<Button>().onClick
                        .AddListener(() =>
                        {
                            SendMsg(new ObdaZa.MessageBase(18033));
                            SendMsg(new ObdaZa.MessageBase(ObdaZa.UserEvent.EVENT_LOGOUT));

                        });
                }
                break;

            case (ushort)ObdaZa.UIMsgID.Check_isNewVersion:
                var appinfo = (msg as ObdaZa.ObjectMessage).value as ObdaZa.AppConfigInfo;
                var go = GetUI("buttom/versionButton");
                // A new-version notice shows the "tip" marker and adds a click handler to the
                // version button; the captured appinfo supplies the version, size and instruction
                // text when the dialog is built on click.
                go.transform.Find("tip").gameObject.SetActive(true);
                go.GetComponent<Button>().onClick
                    .AddListener(() =>
                    {
                        var trans = new ObdaZa.MsgTransction();
                        trans.AddMessage(new ObdaZa.MessageBase(ObdaZa.UserEvent.EVENT_LOGOUT));
                        trans.onCheck += delegate
                        {
                            trans.allow = false;
                            var tipsbean = new ObdaZa.TipsBean();
                            tipsbean.buttonNames = new string[2] { "现在更新", "以后再说" };
                            tipsbean.title = "版本更新";
                            tipsbean.message = string.Format("版本更新  {0}     大小  {1}\n{2}", appinfo.Version, appinfo.size, appinfo.instruction);
                            // Unlike logout, the yes messages here are a single Update_APK
                            // message, not the transaction's queued EVENT_LOGOUT.
                            tipsbean.yesmsgs = new ObdaZa.MessageBase[1] { new ObdaZa.MessageBase((ushort)ObdaZa.SystemMsgID.Update_APK) };

                            SendMsg(new ObdaZa.ObjectMessage((ushort)ObdaZa.UIMsgID.Tips_Yesorno_Order, tipsbean));
                        };
                        trans.Start();
                    });
                //打开版本更新界面
                SendMsg(new ObdaZa.MessageBase((ushort)ObdaZa.SystemMsgID.Open_Update));

                break;

            case (ushort)ObdaZa.UIMsgID.Res_UpdateOrder_Finish_UserNull:
                // A user-null result sets the same login prompt and two-message handler that init
                // uses for a non-zero tokenexpired.
                GetUI("title/username").GetComponent<Text>().text = "点击登录";
                GetUI("title/username").GetComponent<Button>().onClick
                    .AddListener(() =>
                    {
                        SendMsg(new ObdaZa.MessageBase(18033));
                        SendMsg(new ObdaZa.MessageBase(ObdaZa.UserEvent.EVENT_LOGOUT));

                    });
                break;
        }
        return true;
    }

    /// <summary>
    /// Builds a one-item load order for bean.headimgurl as a texture, sets auto assign and auto
    /// start, and sends it as Res_Fifo_Order, addressed to Res_UpdateOrder_Finish_MenuIcon; init
    /// ignores the returned order.
    /// </summary>
    private ObdaZa.ResLoadOrder CreateUserConfigdataOrder(UserInfoBean bean)
    {
        Debug.Log("CreateUserConfigdataOrder\n bean.Headimgurl=" + bean.headimgurl);
        ObdaZa.ResLoadOrder order = new ObdaZa.ResLoadOrder();
        // CreatorID joins the GameObject name with "@icon"; a GameObject named Menu gives
        // "Menu@icon".
        order.CreatorID = gameObject.name + "@icon";

        ObdaZa.ResloadInfo info = new ObdaZa.ResloadInfo();
        info.path = bean.headimgurl;
        // Tag is appended to with +=, which keeps whatever tag the new ResloadInfo already holds.
        info.Tag += "@userhead";
        info.type = ObdaZa.InfoType.TextureInfo;
        order.needhandleRes.Add(info);

        order.autoAssignTask = true;
        order.autoStartTask = true;

        order.updateOrderTargetMsgID.Add((ushort)ObdaZa.UIMsgID.Res_UpdateOrder_Finish_MenuIcon);

        SendMsg(new ObdaZa.ObjectMessage((ushort)ObdaZa.ResMsgID.Res_Fifo_Order, order));
        return order;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
