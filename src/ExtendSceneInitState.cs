/*
 * Init state of the extension scene controller, keyed by ExtendApplicationTranID.init rather than
 * the BrowserTranID values its sibling states use. Entering sends ENTER_APP_NEW, while data
 * copying and leaving fall through to FSMStateBase.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;
using ObdaZa;

//插件应用场景 界面初始化
//进入该界面即表示要从主场景切换到插件应用场景
public class ExtendSceneInitState : FSMStateBase
{

    public ExtendSceneController target;

    public ExtendSceneInitState(ExtendSceneController ctrl)
    {
        target = ctrl;
        stateID = (ushort)ExtendApplicationTranID.init;
    }

    public override void Act()
    {
    }

    public override void Reason()
    {
    }

    public override void CopyStateData(FSMStateBase state)
    {
        base.CopyStateData(state);
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }

    public override void DoEnter()
    {
        target.SendMsg(new MessageBase(SSID.ENTER_APP_NEW));
    }

}
