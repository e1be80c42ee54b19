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
        button.onClick.AddListener(() =>
        {
            SendMsg(new MessageBase((ushort)UIMsgID.SubAppMsg_Changeto_LocalState_Order));
            SendMsg(new ObjectMessage((ushort)UIMsgID.MenuUI_StartApp_Order, data));
        });

        delmodel.GetComponentInChildren<Button>().onClick.AddListener(() => { deleteSubApp(); });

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
                var temp = msg as ObjectMessage;
                var bean = temp.value as SubAppBean;
                if (bean.appid != data.appid)
                {
                    return true;
                }
                nametext.text = bean.name;
                data = bean;
                break;
            case (ushort)UIMsgID.SubAppMsg_Change_Icon_Order:
                var temp1 = msg as ObjectMessage;
                var bean1 = temp1.value as SubAppBean;
                if (data.appid != bean1.appid)
                {
                    return true;
                }
                data = bean1;
                Texture2D tex = bean1.iconTexture;
                RefreshRawImageTexture(icon.GetComponent<RawImage>(), tex);
                break;
        }
        return true;
    }

    void initFSM()
    {
        fsm = new FSMSystem();

        SubAppUIInitState init = new SubAppUIInitState(this);
        SubAppUILocalState local = new SubAppUILocalState(this);
        SubAppUICloudState cloud = new SubAppUICloudState(this);
        SubAppUIUpdateState update = new SubAppUIUpdateState(this);
        SubAppUIDownState down = new SubAppUIDownState(this);
        SubAppUIZipState zip = new SubAppUIZipState(this);
        SubAppUIErrorState error = new SubAppUIErrorState(this);
        SubAppUIDelState delete = new SubAppUIDelState(this);


        init.AddTransition(114, 114);
        init.AddTransition(115, 115);
        init.AddTransition(116, 116);
        init.AddTransition(117, 117);
        init.AddTransition(118, 118);
        init.AddTransition(119, 119);

        local.AddTransition(117, 117);
        local.AddTransition(114, 114);
        local.AddTransition(120, 120);

        delete.AddTransition(114, 114);
        delete.AddTransition(115, 115);

        cloud.AddTransition(116, 116);

        down.AddTransition(115, 115);
        down.AddTransition(114, 114);
        down.AddTransition(118, 118);
        down.AddTransition(119, 119);

        update.AddTransition(115, 115);
        update.AddTransition(116, 116);
        update.AddTransition(114, 114);
        update.AddTransition(120, 120);

        zip.AddTransition(115, 115);
        zip.AddTransition(114, 114);
        zip.AddTransition(119, 119);

        error.AddTransition(117, 117);
        error.AddTransition(114, 114);
        error.AddTransition(118, 118);
        error.AddTransition(116, 116);

        // Add the states to the FSM
        RegisterState(init, local, zip, cloud, update, down, error, delete);
    }

    public void deleteSubApp()
    {
        if(data == null)
        {
            Debug.LogError("This SubAppbean is null");
            return;
        }
        var trans = new MsgTransction();
        trans.AddMessage(new StringMessage(18090, data.appid));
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
        UnRegisterSelf(this, msgids);
        msgids = null;
        fsm.release();
        Destroy(gameObject);
    }

    public void OnPointerDown(PointerEventData data)
    {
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
        fsm.CurrentState.Reason();
        fsm.CurrentState.Act();
    }

}
