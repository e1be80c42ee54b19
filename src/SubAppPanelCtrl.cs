/*
 * Drives the detail panel for one sub-app. An OPENSUBAPP message supplies the bean, the panel
 * fills in the texts and icon, and then it opens. A state machine built in Start tracks the
 * panel's download lifecycle: Update runs the current state's Reason and Act every frame, and
 * CHANGESTATE messages and the action methods move it through the transition table. Each action
 * method queues bus messages in a MsgTransction, and that transaction's onCheck can hold them back
 * behind a confirmation dialog. Scrolling the panel scrubs DOTween tweens that shrink the icon and
 * swap two info blocks.
 */
using LitJson;
using ObdaZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Implements IDragHandler so that a drag on the panel's own scroll view can build the header
/// tweens, which happens once.
/// </summary>
public class SubAppPanelCtrl : PanelUIBehaviour, IDragHandler
{
    // sense --begin
    [HideInInspector] public ScrollRect scrollrect;
    /// <summary>
    /// Tweens the icon's size toward the t_icon placeholder. It stays null until MoreInfoAnim runs,
    /// and Update reads null as "tweens not built yet".
    /// </summary>
    private Tweener iconanim;
    /// <summary>
    /// Moves the icon toward t_icon's local position. It is created together with iconanim.
    /// </summary>
    private Tweener iconmoveanim;
    /// <summary>
    /// Fades the "text" info block out over 0.3 s.
    /// </summary>
    private Tweener infoanim;
    /// <summary>
    /// Keeps the "anim" block invisible for 0.7 s, then fades it in over 0.3 s, giving a sequence 1
    /// s long.
    /// </summary>
    private Sequence ainfoanim;

    /// <summary>
    /// Not assigned in this class. It is passed unchanged in the CHECKTAGS and CHANGEPAGE messages.
    /// </summary>
    public PacketResConfig resconfig = null;
    /// <summary>
    /// Created in Start. ChangeState, close, open, getCurState and Update all reach through it.
    /// </summary>
    private FSMSystem fsm;

    /// <summary>
    /// Set only by the OPENSUBAPP case. Every action method logs an error and returns early while
    /// it is null.
    /// </summary>
    public SubAppBean curAppbean = null;
    // sense --end

    private void Awake()
    {
        // sense --begin
        scrollrect = GetComponent<ScrollRect>();
        // Registers five IDs. HandleMessage has cases for four of them and returns true for any
        // message.
        msgids = new ushort[]
        {
            (ushort) MessageTypeID.OPENSUBAPP, (ushort) MessageTypeID.REFRESHSUBAPP,
            (ushort) MessageTypeID.ICONSUBITEM,
            (ushort) MessageTypeID.CHANGESTATE, (ushort) MessageTypeID.CHANGESTATECOMPLETE
        };
        RegisterSelf(this, msgids);
        // sense --end
    }

    private void Start()
    {
        // sense --begin
        initFSM();
        // sense --end
    }

    // sense --begin
    private void initFSM()
    {
        // Each state object below is constructed with this panel.
        fsm = new FSMSystem();

        SubAppPanelInitState initstate = new SubAppPanelInitState(this);
        SubAppPanelOpenState openstate = new SubAppPanelOpenState(this);
        SubAppPanelLocalState localstate = new SubAppPanelLocalState(this);
        SubAppPanelCloudState cloudstate = new SubAppPanelCloudState(this);
        SubAppPanelCloseState closestate = new SubAppPanelCloseState(this);
        SubAppPanelUpdateState updatestate = new SubAppPanelUpdateState(this);
        SubAppPanelDownloadState downloadstate = new SubAppPanelDownloadState(this);
        SubAppPendingDownState pendingState = new SubAppPendingDownState(this);
        // No transitions are added from loadingstate in this method.
        SubAppPanelLoadingState loadingstate = new SubAppPanelLoadingState(this);
        SubAppPanelZipState zipstate = new SubAppPanelZipState(this);
        SubAppPanelErrorState errorState = new SubAppPanelErrorState(this);

        // 无下载状态
        initstate.AddTransition((ushort) SubAppPanelTranID.cloud, (ushort) SubAppPanelStateID.cloudState);
        // A transition ID leads to the same target state from every source that registers it.
        // Letting a new source reach a state means adding that pair to the source.
        initstate.AddTransition((ushort) SubAppPanelTranID.download, (ushort) SubAppPanelStateID.downloadState);
        initstate.AddTransition((ushort) SubAppPanelTranID.loading, (ushort) SubAppPanelStateID.loadingState);
        initstate.AddTransition((ushort) SubAppPanelTranID.error, (ushort) SubAppPanelStateID.errorState);
        // The machine starts in init and goes to close at once.
        initstate.AddTransition((ushort) SubAppPanelTranID.close, (ushort) SubAppPanelStateID.closeState);

        //zip状态
        zipstate.AddTransition((ushort) SubAppPanelTranID.error, (ushort) SubAppPanelStateID.errorState);
        // Zip can return to local, download, update or loading, or fall into error.
        zipstate.AddTransition((ushort) SubAppPanelTranID.local, (ushort) SubAppPanelStateID.localState);
        zipstate.AddTransition((ushort) SubAppPanelTranID.download, (ushort) SubAppPanelStateID.downloadState);
        zipstate.AddTransition((ushort) SubAppPanelTranID.loading, (ushort) SubAppPanelStateID.loadingState);
        zipstate.AddTransition((ushort) SubAppPanelTranID.update, (ushort) SubAppPanelStateID.updateState);
        zipstate.AddTransition((ushort) SubAppPanelTranID.close, (ushort) SubAppPanelStateID.closeState);

        //本地状态
        localstate.AddTransition((ushort) SubAppPanelTranID.error, (ushort) SubAppPanelStateID.errorState);
        localstate.AddTransition((ushort) SubAppPanelTranID.download, (ushort) SubAppPanelStateID.downloadState);
        localstate.AddTransition((ushort) SubAppPanelTranID.cloud, (ushort) SubAppPanelStateID.cloudState);
        localstate.AddTransition((ushort) SubAppPanelTranID.close, (ushort) SubAppPanelStateID.closeState);

        //云端状态
        cloudstate.AddTransition((ushort) SubAppPanelTranID.local, (ushort) SubAppPanelStateID.localState);
        cloudstate.AddTransition((ushort) SubAppPanelTranID.error, (ushort) SubAppPanelStateID.errorState);
        // StartDown's download (the download state's CopyStateData handles coming from here).
        cloudstate.AddTransition((ushort) SubAppPanelTranID.download, (ushort) SubAppPanelStateID.downloadState);
        cloudstate.AddTransition((ushort) SubAppPanelTranID.close, (ushort) SubAppPanelStateID.closeState);

        //下载状态
        downloadstate.AddTransition((ushort) SubAppPanelTranID.error, (ushort) SubAppPanelStateID.errorState);
        downloadstate.AddTransition((ushort) SubAppPanelTranID.loading, (ushort) SubAppPanelStateID.loadingState);
        // pendingDown is reachable only from download and open.
        downloadstate.AddTransition((ushort) SubAppPanelTranID.pendingDown, (ushort) SubAppPanelStateID.pendingDownState);
        downloadstate.AddTransition((ushort) SubAppPanelTranID.zip, (ushort) SubAppPanelStateID.zipState);
        downloadstate.AddTransition((ushort) SubAppPanelTranID.cloud, (ushort) SubAppPanelStateID.cloudState);
        downloadstate.AddTransition((ushort) SubAppPanelTranID.update, (ushort) SubAppPanelStateID.updateState);
        // The download state's Reason goes local once the sub-app is installed.
        downloadstate.AddTransition((ushort) SubAppPanelTranID.local, (ushort) SubAppPanelStateID.localState);
        downloadstate.AddTransition((ushort) SubAppPanelTranID.close, (ushort) SubAppPanelStateID.closeState);

        //更新状态
        updatestate.AddTransition((ushort) SubAppPanelTranID.local, (ushort) SubAppPanelStateID.localState);
        updatestate.AddTransition((ushort) SubAppPanelTranID.error, (ushort) SubAppPanelStateID.errorState);
        updatestate.AddTransition((ushort) SubAppPanelTranID.loading, (ushort) SubAppPanelStateID.loadingState);
        updatestate.AddTransition((ushort) SubAppPanelTranID.cloud, (ushort) SubAppPanelStateID.cloudState);
        // Update registers a transition to itself, so the update state can be entered again while
        // it is current.
        updatestate.AddTransition((ushort) SubAppPanelTranID.update, (ushort) SubAppPanelStateID.updateState);
        updatestate.AddTransition((ushort) SubAppPanelTranID.close, (ushort) SubAppPanelStateID.closeState);
        
        //挂起下载
        pendingState.AddTransition((ushort) SubAppPanelTranID.loading, (ushort) SubAppPanelStateID.loadingState);
        pendingState.AddTransition((ushort) SubAppPanelTranID.cloud, (ushort) SubAppPanelStateID.cloudState);
        pendingState.AddTransition((ushort) SubAppPanelTranID.local, (ushort) SubAppPanelStateID.localState);
        pendingState.AddTransition((ushort) SubAppPanelTranID.download, (ushort) SubAppPanelStateID.downloadState);
        pendingState.AddTransition((ushort) SubAppPanelTranID.error, (ushort) SubAppPanelStateID.errorState);
        pendingState.AddTransition((ushort) SubAppPanelTranID.close, (ushort) SubAppPanelStateID.closeState);

        //关闭状态
        closestate.AddTransition((ushort) SubAppPanelTranID.open, (ushort) SubAppPanelStateID.openState);

        //打开状态
        openstate.AddTransition((ushort) SubAppPanelTranID.download, (ushort) SubAppPanelStateID.downloadState);
        openstate.AddTransition((ushort) SubAppPanelTranID.local, (ushort) SubAppPanelStateID.localState);
        openstate.AddTransition((ushort) SubAppPanelTranID.loading, (ushort) SubAppPanelStateID.loadingState);
        openstate.AddTransition((ushort) SubAppPanelTranID.cloud, (ushort) SubAppPanelStateID.cloudState);
        openstate.AddTransition((ushort) SubAppPanelTranID.pendingDown, (ushort) SubAppPanelStateID.pendingDownState);
        openstate.AddTransition((ushort) SubAppPanelTranID.zip, (ushort) SubAppPanelStateID.zipState);
        openstate.AddTransition((ushort) SubAppPanelTranID.update, (ushort) SubAppPanelStateID.updateState);
        
        //错误状态
        errorState.AddTransition((ushort) SubAppPanelTranID.download, (ushort) SubAppPanelStateID.downloadState);
        errorState.AddTransition((ushort) SubAppPanelTranID.local, (ushort) SubAppPanelStateID.localState);
        errorState.AddTransition((ushort) SubAppPanelTranID.zip, (ushort) SubAppPanelStateID.zipState);
        // Error also loops to itself, so repeated errors re-enter the error state.
        errorState.AddTransition((ushort) SubAppPanelTranID.error, (ushort) SubAppPanelStateID.errorState);
        errorState.AddTransition((ushort) SubAppPanelTranID.cloud, (ushort) SubAppPanelStateID.cloudState);
        errorState.AddTransition((ushort) SubAppPanelTranID.close, (ushort) SubAppPanelStateID.closeState);

        // All eleven states are registered in one call, which must happen before the first
        // transition below.
        RegisterState(initstate, localstate, cloudstate, closestate, openstate, updatestate, downloadstate,pendingState,loadingstate, zipstate,errorState);

        // Init has no open transition, so this step to close must come first. open() later
        // performs close→open.
        ChangeState(SubAppPanelTranID.close);
    }

    public override void close(bool turnblockedRaycast = true)
    {
        // Closing twice would call base.close again and ask for a close transition that the close
        // state does not register.
        if(fsm.CurrentStateID == (ushort)SubAppPanelStateID.closeState)
            return;
        
        // The base panel is closed first; only then does the machine move to close.
        base.close(turnblockedRaycast);
        ChangeState(SubAppPanelTranID.close);
    }

    public override void open(bool turnblockedRaycast = true)
    {
        // The base panel becomes visible before the state change, so the open state acts on a
        // shown panel.
        base.open(turnblockedRaycast);
        ChangeState(SubAppPanelTranID.open);
    }
    // sense --end

    public override bool HandleMessage(MessageBase msg)
    {
        // sense --begin
        var msgid = msg.msgID;
        switch (msgid)
        {
            case (ushort) MessageTypeID.OPENSUBAPP:
            {
                ObjectMessage message = msg as ObjectMessage;
                // Replacing the bean points every later action method, and the REFRESHSUBAPP and
                // ICONSUBITEM checks, at this sub-app.
                curAppbean = message.value as SubAppBean;
            
                Debug.Log(curAppbean.intruduction);
                // The texts are filled in before open(), so the panel never shows stale values
                // from the previous bean.
                refreshUI();
                       
                GetUI("viewport/content/info/icon").GetComponent<RawImage>().texture = curAppbean.iconTexture;

                open();
            }
                break;

            case (ushort) MessageTypeID.REFRESHSUBAPP:
            {
                // Compared by reference: only the very bean object now displayed triggers a
                // refresh.
                if ((msg as ObjectMessage).value as SubAppBean == curAppbean)
                {
                    refreshUI();
                }
            }
                break;

            case (ushort) MessageTypeID.ICONSUBITEM:
            {
                SubAppBean bean = (msg as ObjectMessage).value as SubAppBean;

                // Only the open sub-app's icon; the panel has no bean while closed.
                if (bean == curAppbean)
                    GetUI("viewport/content/info/icon").GetComponent<RawImage>().texture = curAppbean.iconTexture;
            }
                break;
            case (ushort) MessageTypeID.CHANGESTATE:
            {
                // Messages built in this class box a SubAppPanelTranID, which this unbox expects.
                SubAppPanelTranID tranId = (SubAppPanelTranID) ((ObjectMessage) msg).value;
                ChangeState(tranId);
            }
                break;
        }

        // sense --end


        return true;
    }

    // sense --begin

    public void refreshUI()
    {
        // Two parallel blocks, "text" and "anim", each get the same title, version, size, book
        // number, release date and author. MoreInfoAnim fades one out and the other in, so they
        // must match.
        Transform t = GetUI("viewport/content/info/text").transform;
        t.Find("SubApptitle").GetComponent<Text>().text = (curAppbean.name);
        t.Find("subappversion").GetComponent<Text>()
            .text = ("版本:" + curAppbean.version);
        t.Find("subappsize").GetComponent<Text>().text = ("大小:" + curAppbean.sizeinfo);
        t.Find("subappreleaseid").GetComponent<Text>()
            .text = ("书号:" + curAppbean.releaseid);
        t.Find("subappreleasedate").GetComponent<Text>()
            .text = ("出版时间:" + curAppbean.releasedate);
        t.Find("subappauthorname").GetComponent<Text>()
            .text = ("作者:" + curAppbean.authorname);

        // The long introduction goes into its own scroll view rather than into either info block.
        GetUI("viewport/content/insScrollView/Viewport/intruduction").GetComponent<Text>().text =
            curAppbean.intruduction;

        // Same children as the "text" block above. Changing one field means changing it in both.
        Transform a = GetUI("viewport/content/info/anim").transform;
        a.Find("SubApptitle").GetComponent<Text>().text = curAppbean.name;
        a.Find("subappversion").GetComponent<Text>()
            .text = ("版本:" + curAppbean.version);
        a.Find("subappsize").GetComponent<Text>().text = ("大小:" + curAppbean.sizeinfo);
        a.Find("subappreleaseid").GetComponent<Text>()
            .text = ("书号:" + curAppbean.releaseid);
        a.Find("subappreleasedate").GetComponent<Text>()
            .text = ("出版时间:" + curAppbean.releasedate);
        a.Find("subappauthorname").GetComponent<Text>()
            .text = ("作者:" + curAppbean.authorname);
        
        //安装
        if (curAppbean.tags.hasType((ushort)SubAppOriginType.custom))
        {
            // Custom-origin sub-apps get the label "安装" on the download button. For any other bean
            // the button keeps whatever text it already had.
            GetUI("bottom/DownButton").GetComponentInChildren<Text>().text = "安装";
        }
    }

    public void MoreInfoAnim()
    {
        var icon = GetUI("viewport/content/info/icon").GetComponent<RectTransform>();
        var anim = GetUI("viewport/content/info/anim");
        // t_icon is looked up with transform.Find rather than GetUI. Only its size and local
        // position are read, as tween targets.
        var iconper = transform.Find("viewport/content/info/t_icon").GetComponent<RectTransform>();
        var text = GetUI("viewport/content/info/text");

        // Both icon tweens last 0.5 s. Update drives them with Goto, so the scroll position, not
        // elapsed time, sets their progress.
        iconanim = icon.DOSizeDelta(iconper.sizeDelta, 0.5f, false);
        iconmoveanim = icon.DOLocalMove(iconper.localPosition, 0.5f, false);

        // The getter always returns 1f, so the fade starts at alpha 1 whatever the current alpha
        // is.
        infoanim = DOTween.To(() => 1f, (x) => { text.GetComponent<CanvasGroup>().alpha = x; }, 0f, 0.3f);
        // The first step tweens 0 to 0 and only holds time for 0.7 s. The fade-in occupies the
        // last 0.3 s of the 1 s sequence.
        ainfoanim = DOTween.Sequence().
            Append(
                DOTween.To(() => 0f, (x) => { anim.GetComponent<CanvasGroup>().alpha = x; }, 0f, 0.7f)
            ).Append(
                DOTween.To(() => 0f, (x) => { anim.GetComponent<CanvasGroup>().alpha = x; }, 1f, 0.3f));
    }

    public void OnDrag(PointerEventData data)
    {
        // Once MoreInfoAnim has run, both fields are non-null and later drags never rebuild the
        // tweens.
        if (iconanim == null || iconmoveanim == null)
        {
            if (data.IsPointerMoving())
            {
                // Both conditions must hold: the content has moved more than 270 units up and the
                // view is at or below the vertical midpoint.
                if (scrollrect.content.localPosition.y > 270 && scrollrect.verticalNormalizedPosition <= 0.5f)
                {
                    MoreInfoAnim();
                }
            }
        }
    }


    // FSM action
    public void PauseDown()
    {
        // Every action method starts with this same guard. Nothing is queued or sent for a missing
        // bean.
        if (curAppbean == null)
        {
            Debug.LogError("This SubAppbean is null");
            return;
        }

        // The bean is marked PENDING locally before the PAUSEDOWN request goes out; the state is
        // not changed here.
        curAppbean.type = SubAppBean.PENDING;

        SendMsg(new StringMessage((ushort) MessageTypeID.PAUSEDOWN, curAppbean.appid));
    }

    public void StopDown()
    {
        if (curAppbean == null)
        {
            Debug.LogError("This SubAppbean is null");
            return;
        }

        // Stopping clears the download record and the counter, then asks the machine to go to
        // cloud. STOPDOWN is queued both first and fifth.
        MsgTransction trans = new MsgTransction();
        trans.AddMessage(new StringMessage((ushort) MessageTypeID.STOPDOWN, curAppbean.appid));
        trans.AddMessage(new StringMessage((ushort) MessageTypeID.REFRESHCURSUBAPPSTATE, curAppbean.appid));
        trans.AddMessage(new StringMessage((ushort) MessageTypeID.COUNT, curAppbean.appid));
        trans.AddMessage(new StringMessage((ushort) MessageTypeID.REMOVESUBDOWN, curAppbean.appid));
        trans.AddMessage(new StringMessage((ushort) MessageTypeID.STOPDOWN, curAppbean.appid));
        trans.AddMessage(new ObjectMessage((ushort)MessageTypeID.CHANGESTATE,SubAppPanelTranID.cloud));

        // This check always sets allow to false, so stopping always needs confirmation through the
        // "结束下载?" dialog.
        trans.onCheck += () =>
        {
            trans.allow = false;
            TipsBean tips = new TipsBean();
            tips.buttonNames = new[] {"结束", "取消"};
            tips.title = "结束下载?";
            tips.message = "结束下载将无法断点续传";
            // The dialog's yesmsgs receive a copy of the queued messages, cloud transition
            // included.
            tips.yesmsgs = trans.messageQueen.ToArray();

            SendMsg(new ObjectMessage((ushort) MessageTypeID.SHOWDIALOG, tips));
        };
        trans.Start();
    }

    public  void StopInstall()
    {
        if (curAppbean == null)
        {
            Debug.LogError("This SubAppbean is null");
            return;
        }

        // Queues the same messages as StopDown; only the dialog wording differs. It warns that the
        // already-downloaded files will be deleted.
        MsgTransction trans = new MsgTransction();
        trans.AddMessage(new StringMessage((ushort)MessageTypeID.STOPDOWN, curAppbean.appid));
        trans.AddMessage(new StringMessage((ushort)MessageTypeID.REFRESHCURSUBAPPSTATE, curAppbean.appid));
        trans.AddMessage(new StringMessage((ushort)MessageTypeID.COUNT, curAppbean.appid));
        trans.AddMessage(new StringMessage((ushort)MessageTypeID.REMOVESUBDOWN, curAppbean.appid));
        trans.AddMessage(new StringMessage((ushort)MessageTypeID.STOPDOWN, curAppbean.appid));
        trans.AddMessage(new ObjectMessage((ushort)MessageTypeID.CHANGESTATE,SubAppPanelTranID.cloud));

        trans.onCheck += () =>
        {
            trans.allow = false;
            TipsBean tips = new TipsBean();
            tips.buttonNames = new[] { "结束", "取消" };
            tips.title = "结束安装";
            tips.message = "结束安装将会删除这本书已下载的文件";
            tips.yesmsgs = trans.messageQueen.ToArray();

            SendMsg(new ObjectMessage((ushort)MessageTypeID.SHOWDIALOG, tips));
        };
        trans.Start();
    }

    public void StopUpdate()
    {
        if (curAppbean == null)
        {
            Debug.LogError("This SubAppbean is null");
            return;
        }

        // No onCheck is attached, so stopping an update needs no confirmation.
        MsgTransction trans = new MsgTransction();
        
        trans.AddMessage(new StringMessage((ushort)MessageTypeID.STOPDOWN, curAppbean.appid));
        // The machine goes to local before CHECKTAGS and the reload of the local sub-app are
        // queued behind it.
        trans.AddMessage(new ObjectMessage((ushort) MessageTypeID.CHANGESTATE, SubAppPanelTranID.local));
        trans.AddMessage(new ObjectMessage((ushort) MessageTypeID.CHECKTAGS, resconfig));
        trans.AddMessage(new StringMessage((ushort) MessageTypeID.RLOCALSUBAPPBYID, curAppbean.appid));
        trans.Start();
    }

    public void StartDown()
    {
        if (curAppbean == null)
        {
            Debug.LogError("This SubAppbean is null");
            return;
        }

        MsgTransction trans = new MsgTransction();

        // Marks the sub-app pending, enqueues the bean for download, then moves to the download
        // state.
        trans.AddMessage(new StringMessage((ushort) MessageTypeID.ADDSUBAPPPENDING, curAppbean.appid));
        trans.AddMessage(new ObjectMessage((ushort) MessageTypeID.ADDDOWNTHEQUEUE, curAppbean));
        trans.AddMessage(new ObjectMessage((ushort)MessageTypeID.CHANGESTATE, SubAppPanelTranID.download));
        
        // The user bean is read from the "userbean" store each time the check runs, not cached.
        trans.onCheck += () =>
        {
            DataBase database = new DataBase("userbean");
            UserInfoBean user = database.Value as UserInfoBean;

            // When there is no network, the dialog's yes button only opens the network settings.
            // The download messages are not carried over, so the user has to start again.
            if (Config.getNetState() == NetState.NotReachable)
            {
                trans.allow = false;
                TipsBean tips = new TipsBean();
                tips.buttonNames = new[] {"检查设置", "取消"};
                tips.title = "无法连接网络";
                tips.message = "网络失去连接，请检查网络设置并重试";
                tips.yesmsgs = new MessageBase[]{ new MessageBase((ushort)MessageTypeID.OPENNETSETTING)};

                SendMsg(new ObjectMessage((ushort) MessageTypeID.SHOWDIALOG, tips));
                return;
            }

            // Example: isonlywifi is 1 and the device is on carrier data. The dialog offers "继续"
            // with the queued messages as yesmsgs. On a LAN, or with isonlywifi 0, allow is not
            // touched here.
            if (user.isonlywifi == 1 && Config.getNetState() != NetState.ReachableViaLocalAreaNetwork)
            {
                trans.allow = false;
                TipsBean tips = new TipsBean();
                tips.buttonNames = new[] {"继续", "取消"};
                tips.title = "使用运营商网络下载？";
                tips.message = "已开启流量提醒，运营商网络下载会产生超额流量费";
                tips.yesmsgs = trans.messageQueen.ToArray();

                SendMsg(new ObjectMessage((ushort) MessageTypeID.SHOWDIALOG, tips));
            }
        };

        trans.Start();
    }

    public void ResumeDown()
    {
        if (curAppbean == null)
        {
            Debug.LogError("This SubAppbean is null");
            return;
        }

        MsgTransction trans = new MsgTransction();

        trans.AddMessage(new StringMessage((ushort) MessageTypeID.ADDSUBAPPPENDING, curAppbean.appid));
        // Same flow as StartDown, but ADDSUBAPPRESUME continues the existing download instead of
        // enqueueing the bean anew.
        trans.AddMessage(new StringMessage((ushort) MessageTypeID.ADDSUBAPPRESUME, curAppbean.appid));
        trans.AddMessage(new ObjectMessage((ushort)MessageTypeID.CHANGESTATE, SubAppPanelTranID.download));
        
        trans.onCheck += () =>
        {
            DataBase database = new DataBase("userbean");
            UserInfoBean user = database.Value as UserInfoBean;

            if (Config.getNetState() == NetState.NotReachable)
            {
                trans.allow = false;
                TipsBean tips = new TipsBean();
                tips.buttonNames = new[] {"检查设置", "取消"};
                tips.title = "无法连接网络";
                tips.message = "网络失去连接，请检查网络设置并重试";
                tips.yesmsgs = new MessageBase[]{ new MessageBase((ushort)MessageTypeID.OPENNETSETTING)};

                SendMsg(new ObjectMessage((ushort) MessageTypeID.SHOWDIALOG, tips));

                return;
            }

            if (user.isonlywifi == 1 && Config.getNetState() != NetState.ReachableViaLocalAreaNetwork)
            {
                trans.allow = false;
                TipsBean tips = new TipsBean();
                tips.buttonNames = new[] {"下载", "取消"};
                tips.title = "使用运营商网络下载？";
                tips.message = "已开启流量提醒，运营商网络下载会产生超额流量费";
                tips.yesmsgs = trans.messageQueen.ToArray();

                SendMsg(new ObjectMessage((ushort) MessageTypeID.SHOWDIALOG, tips));
            }
        };
        trans.Start();
    }

    public void RestartDown()
    {
        if (curAppbean == null)
        {
            Debug.LogError("This SubAppbean is null");
            return;
        }

        MsgTransction trans = new MsgTransction();

        // First clears the current download and its record, then enqueues the bean fresh and
        // returns to the download state.
        trans.AddMessage(new StringMessage((ushort) MessageTypeID.REFRESHCURSUBAPPSTATE, curAppbean.appid));
        trans.AddMessage(new StringMessage((ushort) MessageTypeID.COUNT, curAppbean.appid));
        trans.AddMessage(new StringMessage((ushort) MessageTypeID.REMOVESUBDOWN, curAppbean.appid));
        trans.AddMessage(new StringMessage((ushort) MessageTypeID.STOPDOWN, curAppbean.appid));
        trans.AddMessage(new ObjectMessage((ushort) MessageTypeID.ADDDOWNTHEQUEUE, curAppbean));
        trans.AddMessage(new ObjectMessage((ushort)MessageTypeID.CHANGESTATE, SubAppPanelTranID.download));
        trans.onCheck += () =>
        {
            DataBase database = new DataBase("userbean");
            UserInfoBean user = database.Value as UserInfoBean;

            if (Config.getNetState() == NetState.NotReachable)
            {
                trans.allow = false;
                TipsBean tips = new TipsBean();
                tips.buttonNames = new[] {"检查设置", "取消"};
                tips.title = "无法连接网络";
                tips.message = "网络失去连接，请检查网络设置并重试";
                tips.yesmsgs = new MessageBase[]{ new MessageBase((ushort)MessageTypeID.OPENNETSETTING)};

                SendMsg(new ObjectMessage((ushort) MessageTypeID.SHOWDIALOG, tips));
                return;
            }

            if (user.isonlywifi == 1 && Config.getNetState() != NetState.ReachableViaLocalAreaNetwork)
            {
                trans.allow = false;
                TipsBean tips = new TipsBean();
                tips.buttonNames = new[] {"继续", "取消"};
                tips.title = "使用运营商网络下载？";
                tips.message = "已开启流量提醒，运营商网络下载会产生超额流量费";
                tips.yesmsgs = trans.messageQueen.ToArray();

                SendMsg(new ObjectMessage((ushort) MessageTypeID.SHOWDIALOG, tips));
            }
        };
        trans.Start();
    }


    public void OpenSubAppScene()
    {
        if (curAppbean == null)
        {
            Debug.LogError("This SubAppbean is null");
            return;
        }

        // The machine enters loading before CHANGEPAGE is sent with resconfig.
        ChangeState(SubAppPanelTranID.loading);
        
        SendMsg(new ObjectMessage((ushort) MessageTypeID.CHANGEPAGE, resconfig));
    }

    // FSM action

    public override int MessagePriority()
    {
        return base.MessagePriority();
    }


    public void RegisterState(params FSMStateBase[] states)
    {
        // Passes the states straight to the machine in the order given.
        fsm.AddState(states);
    }

    public void ChangeState(SubAppPanelTranID tranID)
    {
        // Transition IDs travel as ushort inside the machine, matching the AddTransition calls in
        // initFSM.
        fsm.PerformTransition((ushort) tranID);
    }

    // The states in ActionInvokeStates.cs pass the transition as an int.
    public void ChangeState(int tranID)
    {
        // The int is narrowed to ushort without a range check.
        fsm.PerformTransition((ushort) tranID);
    }

    public ushort getCurState()
    {
        // Compare the result against a SubAppPanelStateID cast to ushort, as close() does.
        return fsm.CurrentStateID;
    }

    private void Update()
    {
        if (iconanim != null)
        {
            // Example: verticalNormalizedPosition 0.2 gives Goto(0.3). The icon tweens are then
            // 60% through, and the 0.3 s text fade is complete.
            iconanim.Goto(0.5f - scrollrect.verticalNormalizedPosition);
            iconmoveanim.Goto(0.5f - scrollrect.verticalNormalizedPosition);
            infoanim.Goto(0.5f - scrollrect.verticalNormalizedPosition);
            // The sequence uses 1 minus the position. At 0.2 that is 0.8 s, a third of the way
            // into the fade-in step.
            ainfoanim.Goto(1 - scrollrect.verticalNormalizedPosition);
        }

        // Every frame, Reason runs before Act, so a transition taken in Reason is acted on by the
        // new state in the same frame.
        fsm.CurrentState.Reason();
        fsm.CurrentState.Act();
    }

    // sense --end
}
