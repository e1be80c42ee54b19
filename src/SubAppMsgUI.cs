/*
 * Controls one sub-app entry in the menu: its icon, name text and button, plus a finite state
 * machine whose states each receive this controller. Start wires the launch and delete buttons,
 * copies the icon texture into data and builds the state machine. From then on, Update runs Reason
 * and Act on the current state every frame. Messages either request state transitions or replace
 * data when their appid matches this entry. Deletion goes through a yes/no dialog, and DestorySelf
 * unregisters, releases the FSM and destroys the GameObject.
 */
using DG.Tweening;
using ObdaZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 使用状态模式实现，subappmsg的主状态机（UIState.SubAppUIState）在这里被实例化，
/// 另外包含了子应用的状态管理（Download,zip,decompress,error,delete)
/// </summary>
public class SubAppMsgUI : UIControllerBase, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public SubAppBean data;
    public CustomUIBehaviour downmodel;
    public CustomUIBehaviour delmodel;
    public GameObject icon;
    public Button button;
    public Image progressBar;
    public CustomUIBehaviour decompressmodel;
    public CustomUIBehaviour errormodel;
    public Text ziptotalsize;
    public Text curzipsize;
    public Text nametext;
    public PacketResConfig resconfig;

    /// <summary>
    /// Created in initFSM from Start, so it is null until Start has run.
    /// </summary>
    FSMSystem fsm;

    void Awake()
    {
        msgids = new ushort[]{
            (ushort)UIMsgID.SubAppMsg_Changeto_DownState_Order,
            (ushort)UIMsgID.SubAppMsg_UpdateInfo_Order,
            (ushort)UIMsgID.SubAppMsg_Change_Icon_Order,

        };
        RegisterSelf(this, msgids);
    }

    void Start()
    {
        // A click first requests the local-state transition and then sends MenuUI_StartApp_Order
        // with the current data.
        button.onClick.AddListener(() =>
        {
            SendMsg(new MessageBase((ushort)UIMsgID.SubAppMsg_Changeto_LocalState_Order));
            SendMsg(new ObjectMessage((ushort)UIMsgID.MenuUI_StartApp_Order, data));
        });

        delmodel.GetComponentInChildren<Button>().onClick.AddListener(() => { deleteSubApp(); });

        // data.iconTexture takes whatever texture the RawImage holds when Start runs.
        data.iconTexture = (icon.GetComponent<RawImage>().texture as Texture2D);

        initFSM();
    }

    public override bool HandleMessage(MessageBase msg)
    {
        var msgid = msg.msgID;
        switch (msgid)
        {
            case (ushort)UIMsgID.SubAppMsg_Changeto_DownState_Order:
                ChangeState(SubAppUITranID.download);
                break;
            case (ushort)UIMsgID.SubAppMsg_Changeto_DeletingState_Order:
                ChangeState(SubAppUITranID.delete);
                break;
            case (ushort)UIMsgID.SubAppMsg_Changeto_LocalState_Order:
                ChangeState(SubAppUITranID.local);
                break;
            case (ushort)UIMsgID.SubAppMsg_UpdateInfo_Order:
                var infoMsg = msg as ObjectMessage;
                var bean = infoMsg.value as SubAppBean;
                // A bean with another appid is ignored, so only the matching entry updates its
                // name and data.
                if (bean.appid != data.appid)
                {
                    return true;
                }
                nametext.text = bean.name;
                data = bean;
                break;
            case (ushort)UIMsgID.SubAppMsg_Change_Icon_Order:
                var iconMsg = msg as ObjectMessage;
                var iconBean = iconMsg.value as SubAppBean;
                if (data.appid != iconBean.appid)
                {
                    return true;
                }
                // The incoming bean replaces data completely, and its iconTexture is pushed into
                // the RawImage.
                data = iconBean;
                Texture2D tex = iconBean.iconTexture;
                RefreshRawImageTexture(icon.GetComponent<RawImage>(), tex);
                break;
        }
        return true;
    }

    void initFSM()
    {
        // Each state receives a reference to this controller; the AddTransition calls below map,
        // for each source state, a transition ID to a target state ID.
        fsm = new FSMSystem();

        SubAppUIInitState init = new SubAppUIInitState(this);
        SubAppUILocalState local = new SubAppUILocalState(this);
        SubAppUICloudState cloud = new SubAppUICloudState(this);
        SubAppUIUpdateState update = new SubAppUIUpdateState(this);
        SubAppUIDownState down = new SubAppUIDownState(this);
        SubAppUIZipState zip = new SubAppUIZipState(this);
        SubAppUIErrorState error = new SubAppUIErrorState(this);
        SubAppUIDelState delete = new SubAppUIDelState(this);


        // init can move to every other state except delete.
        init.AddTransition((ushort)SubAppUITranID.cloud, (ushort)SubAppUIState.cloud);
        init.AddTransition((ushort)SubAppUITranID.local, (ushort)SubAppUIState.loacl);
        init.AddTransition((ushort)SubAppUITranID.download, (ushort)SubAppUIState.downloading);
        init.AddTransition((ushort)SubAppUITranID.update, (ushort)SubAppUIState.update);
        init.AddTransition((ushort)SubAppUITranID.decompress, (ushort)SubAppUIState.zip);
        init.AddTransition((ushort)SubAppUITranID.error, (ushort)SubAppUIState.error);

        local.AddTransition((ushort)SubAppUITranID.update, (ushort)SubAppUIState.update);
        local.AddTransition((ushort)SubAppUITranID.cloud, (ushort)SubAppUIState.cloud);
        local.AddTransition((ushort)SubAppUITranID.delete, (ushort)SubAppUIState.del);

        delete.AddTransition((ushort)SubAppUITranID.cloud, (ushort)SubAppUIState.cloud);
        delete.AddTransition((ushort)SubAppUITranID.local, (ushort)SubAppUIState.loacl);

        // cloud leads only to downloading; no other transition from cloud appears in this table.
        cloud.AddTransition((ushort)SubAppUITranID.download, (ushort)SubAppUIState.downloading);

        down.AddTransition((ushort)SubAppUITranID.local, (ushort)SubAppUIState.loacl);
        down.AddTransition((ushort)SubAppUITranID.cloud, (ushort)SubAppUIState.cloud);
        down.AddTransition((ushort)SubAppUITranID.decompress, (ushort)SubAppUIState.zip);
        down.AddTransition((ushort)SubAppUITranID.error, (ushort)SubAppUIState.error);

        update.AddTransition((ushort)SubAppUITranID.local, (ushort)SubAppUIState.loacl);
        update.AddTransition((ushort)SubAppUITranID.download, (ushort)SubAppUIState.downloading);
        update.AddTransition((ushort)SubAppUITranID.cloud, (ushort)SubAppUIState.cloud);
        update.AddTransition((ushort)SubAppUITranID.delete, (ushort)SubAppUIState.del);

        zip.AddTransition((ushort)SubAppUITranID.local, (ushort)SubAppUIState.loacl);
        zip.AddTransition((ushort)SubAppUITranID.cloud, (ushort)SubAppUIState.cloud);
        zip.AddTransition((ushort)SubAppUITranID.error, (ushort)SubAppUIState.error);

        error.AddTransition((ushort)SubAppUITranID.update, (ushort)SubAppUIState.update);
        error.AddTransition((ushort)SubAppUITranID.cloud, (ushort)SubAppUIState.cloud);
        error.AddTransition((ushort)SubAppUITranID.decompress, (ushort)SubAppUIState.zip);
        error.AddTransition((ushort)SubAppUITranID.download, (ushort)SubAppUIState.downloading);

        // Add the states to the FSM
        RegisterState(init, local, zip, cloud, update, down, error, delete);
    }

    public void deleteSubApp()
    {
        // With null data, an error is logged and no dialog is built.
        if(data == null)
        {
            Debug.LogError("This SubAppbean is null");
            return;
        }
        var trans = new MsgTransction();
        // The three messages carry the appid and are added in this order: package delete, stop
        // task, delete app. The onCheck handler then passes them to a yes/no dialog as its
        // yesmsgs.
        trans.AddMessage(new StringMessage(ToolMessageHelper.PKG_TO_DEL, data.appid));
        trans.AddMessage(new StringMessage((ushort)ResMsgID.Res_Stop_Task_Order, data.appid));
        trans.AddMessage(new StringMessage((ushort)ResMsgID.Res_Delect_App_Order, data.appid));
        trans.onCheck += delegate
        {
            trans.allow = false;
            var tipsBean = new TipsBean();
            tipsBean.buttonNames = new string[2] { "删除", "取消" };
            tipsBean.title = "卸载子应用？";
            tipsBean.message = "卸载的子应用可以重新下载";
            tipsBean.yesmsgs = trans.messageQueen.ToArray();
           
            SendMsg(new ObjectMessage((ushort)UIMsgID.Tips_Yesorno_Order, tipsBean));
        };
        trans.Start();
    }

    public void DestorySelf()
    {
        Debug.Log("DestorySelf");
        data = null;
        // msgids is unregistered before it is set to null because UnRegisterSelf receives the
        // array, and the FSM is released before the GameObject is destroyed.
        UnRegisterSelf(this, msgids);
        msgids = null;
        fsm.release();
        Destroy(gameObject);
    }

    public void OnPointerDown(PointerEventData data)
    {
        // curtime records the time of the first press; further down events while pressed don't
        // reset it, and an up or exit event clears pressed.
        if (!pressed)
        {
            curtime = Time.time;
        }
        pressed = true;
    }

    public void OnPointerUp(PointerEventData data)
    {
        OnReleased();
    }

    public void OnPointerExit(PointerEventData data)
    {
        OnReleased();
    }

    public void OnReleased()
    {
        pressed = false;
    }

    public void RegisterState(params FSMStateBase[] states)
    {
        fsm.AddState(states);
    }

    public void ChangeState(SubAppUITranID tranID)
    {
        fsm.PerformTransition((ushort)tranID);
    }

    // The states in ActionInvokeStates.cs pass the transition as an int.
    public void ChangeState(int tranID)
    {
        // The int is cast to ushort, and in the default unchecked context only the low 16 bits
        // remain; 65538, for example, becomes 2.
        fsm.PerformTransition((ushort)tranID);
    }

    public ushort getCurState()
    {
        return fsm.CurrentStateID;
    }

    public float curtime;
    public bool pressed = false;

    void Update()
    {
        // CurrentState is read again for Act, so if Reason changes the state, Act runs on the new
        // one in the same frame.
        fsm.CurrentState.Reason();
        fsm.CurrentState.Act();
    }

}
