/*
 * Update dialog for a sub-app. Opening it with a SubAppBean slides the panel in and asks the
 * download side for that app's config, then wires the update button to one of two message
 * transactions. If the config's minver is below this build's version, the release note is replaced
 * by a fixed notice and the button runs restartdown. Otherwise the button runs startUpdate, and
 * the release note is fetched as a stream request whose reply comes back as
 * EVENT_UPDATEPANEL_SET_RELEASENOTE. Both transactions check the user's wifi-only setting and,
 * when not on a local network, block themselves and hand their queued messages to a confirmation
 * tip. The bean field is set on open and read by the release-note handler and both button actions.
 */
using DG.Tweening;
using ObdaZa;
using UnityEngine;
using UnityEngine.UI;

public class UpdatePanelUI : PanelUIBehaviour
{
    private SubAppBean bean;
    private Text updatetext;
    private Transform content;

    private void Awake()
    {
        msgids = new ushort[]
        {
            UIEvent.EVENT_WX_GET_WX_INFO,
            UIEvent.EVENT_UPDATE_PANEL_OPEN,
            UIEvent.EVENT_UPDATE_PANEL_CLOSE,
            UIEvent.EVENT_UPDATEPANEL_SET_RELEASENOTE
        };
        RegisterSelf(this, msgids);
    }

    private void Start()
    {
        // Start must have run before open or close messages arrive: both use content, and the
        // release-note handlers write to updatetext.
        updatetext = GetUI("content/insScrollView/Viewport/intruduction").GetComponent<Text>();
        content = transform.Find("content");
    }

    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case UIEvent.EVENT_UPDATE_PANEL_OPEN:
                bean = ((ObjectMessage) msg).value as SubAppBean;
                open();
                // The button is looked up before the asynchronous config reply so the callback can
                // rewire it. RemoveAllListeners in each branch stops repeated opens from stacking
                // handlers.
                var updatebt = GetUI("bottom/UpdateButton").GetComponent<Button>();
                SendMsg(new EventMessage(DownLoadEvent.EVENT_NEED_LOAD_INFO, configdata =>
                {
                    var _conf = (configdata[0] as PacketResConfig);
                    // For example, minver 3 with VERSION "5" gives 3 < 5, so the old-version
                    // branch runs, while a minver of 5 or more takes the normal branch. int.Parse
                    // throws if VERSION is not an integer string.
                    if (_conf.minver < int.Parse(ExtConfig.VERSION))
                    {
                        bean.releasenote = "子应用版本过旧，请更新到最新版本后使用";
                        updatetext.text = bean.releasenote;
                        updatebt.onClick.RemoveAllListeners();
                        updatebt.onClick.AddListener(restartdown);
                    }
                    else
                    {
                        updatebt.onClick.RemoveAllListeners();
                        updatebt.onClick.AddListener(startUpdate);
                        getReleaseInfo();
                    }
                }, bean.appid));
                break;
            case UIEvent.EVENT_UPDATE_PANEL_CLOSE:
                close();
                break;
            case UIEvent.EVENT_UPDATEPANEL_SET_RELEASENOTE:
                // This is the reply to getReleaseInfo's stream order. The downloaded text arrives
                // in info.data and is stored on the bean as well as shown.
                var info = (msg as ObjectMessage).value as ResloadInfo;
                bean.releasenote = info.data as string;
                updatetext.text = bean.releasenote;
                break;
            // Registered in Awake but handled as a no-op.
            case UIEvent.EVENT_WX_GET_WX_INFO:
                break;
        }
        return true;
    }

    private void getReleaseInfo()
    {
        var order = new StreamDataOrder();
        var reqinfo = new ResloadInfo();
        reqinfo.url = bean.dlurl + "/" + Config.packetidToConfig(bean.appid) + "/relese_note.txt";
        reqinfo.dataid = bean.appid;
        reqinfo.Tag += "&releasenote&" + bean.appid;
        reqinfo.type = InfoType.TextInfo;
        reqinfo.taskType = TaskType.StreamDataTask;
        reqinfo.isCookiesEnable = true;
        order.CreatorID = bean.appid;
        order.needhandleRes.Add(reqinfo);
        order.autoStartTask = true;
        order.autoAssignTask = true;
        // Listing this id routes the finished order back to the release-note case in
        // HandleMessage.
        order.updateOrderTargetMsgID.Add(UIEvent.EVENT_UPDATEPANEL_SET_RELEASENOTE);
        var msg = new ObjectMessage(DownLoadEvent.EVENT_REQUEST_DATA, order);
        SendMsg(msg);
    }

    public void startUpdate()
    {
        if (bean == null)
        {
            Debug.LogError("This SubAppbean is null");
            return;
        }

        var trans = new MsgTransction();
        // Three messages keyed by the app id are queued; onCheck below can veto them by setting
        // allow to false.
        trans.AddMessage(
            new StringMessage((ushort)MessageTypeID.ADDSUBAPPPENDING, bean.appid),
            new StringMessage((ushort)MessageTypeID.ADDSUBAPPRESUME, bean.appid),
            new ObjectMessage(LogicEvent.EVENT_SUBAPPENTER, SubAppPanelTranID.download)
        );
        trans.onCheck += () =>
        {
            var userdata = new DataBase("userbean");
            // The user bean comes from the shared DataBase store under userbean. With isonlywifi
            // equal to 1 and any network state other than ReachableViaLocalAreaNetwork, the
            // transaction is blocked and its queued messages become the tip's yesmsgs.
            if ((userdata.Value as UserInfoBean).isonlywifi == 1 && Config.getNetState() != NetState.ReachableViaLocalAreaNetwork)
            {
                trans.allow = false;
                var tip = new TipsBean();
                tip.buttonNames = new string[] {"继续", "取消"};
                tip.message = "已开启流量提醒，运营商网络下载会产生超额流量费";
                tip.yesmsgs = trans.messageQueen.ToArray();
                SendMsg(new ObjectMessage(DownLoadEvent.EVENT_FORCEDOWNLOADSTOPED, tip));
            }
        };
        trans.Start();
    }

    public void restartdown()
    {
        if (bean == null)
        {
            Debug.LogError("This SubAppbean is null");
            return;
        }

        var trans = new MsgTransction();
        // Six messages keyed by the app id or the bean are queued, ending with the same
        // panel-enter message that startUpdate uses.
        trans.AddMessage(
            new StringMessage(DownLoadEvent.EVENT_RECOVER_DOWNTASK, bean.appid),
            new StringMessage(DownLoadEvent.EVENT_START_TASK, bean.appid),
            new StringMessage((ushort)MessageTypeID.REMOVESUBDOWN, bean.appid),
            new StringMessage(DownLoadEvent.EVENT_ASSIGNMENT_DOWNTASK, bean.appid),
            new ObjectMessage(MessageDef.SUBAPP_CTRL_CREATEINSTALL, bean),
            new ObjectMessage(LogicEvent.EVENT_SUBAPPENTER, SubAppPanelTranID.download)
        );
        trans.onCheck += () =>
        {
            var userdata = new DataBase("userbean");
            if ((userdata.Value as UserInfoBean).isonlywifi == 1 && Config.getNetState() != NetState.ReachableViaLocalAreaNetwork)
            {
                trans.allow = false;
                var tip = new TipsBean();
                tip.buttonNames = new string[] {"继续", "取消"};
                // Same wifi-only check as startUpdate, except this tip also sets a title.
                tip.title = "使用运营商网络下载？";
                tip.message = "已开启流量提醒，运营商网络下载会产生超额流量费";
                tip.yesmsgs = trans.messageQueen.ToArray();
                SendMsg(new ObjectMessage(DownLoadEvent.EVENT_FORCEDOWNLOADSTOPED, tip));
            }
        };
        trans.Start();
    }

    public override void open(bool turnblockedRaycast = true)
    {
        base.open();
        // The content slides up over 0.3 s from 1400 units below its resting position to where it
        // is now, while the CanvasGroup fades from 0 to 1.
        DOTween.To(() => content.localPosition - new Vector3(0, 1400, 0),
            x => content.localPosition = x, content.localPosition, 0.3f);
        DOTween.To(() => 0f, x => GetComponent<CanvasGroup>().alpha = x, 1, 0.3f);
    }

    public override void close(bool turnblockedRaycast = true)
    {
        // The resting position is saved and restored after the slide-out, so the next open starts
        // from it. base.close runs only when the 0.3 s tween completes, while the alpha fade lasts
        // 0.5 s.
        Vector3 pos = content.localPosition;
        DOTween.To(() => content.localPosition, x => content.localPosition = x,
                content.localPosition - new Vector3(0, 1400, 0), 0.3f)
            .OnComplete(() =>
            {
                content.localPosition = pos;
                base.close();
                Debug.Log("close");
            });
        DOTween.To(() => 0f, x => GetComponent<CanvasGroup>().alpha = x, 0, 0.5f);
    }
}
