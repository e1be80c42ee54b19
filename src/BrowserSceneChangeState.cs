/*
 * Scene-change state of the browser scene controller, keyed by BrowserTranID.changescene. Entering
 * it sends OPENAPP_CHANGESCENE, and its other hooks do nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using ObdaZa;

public class BrowserSceneChangeState : FSMStateBase
{
    public BrowserSceneController target;

    public BrowserSceneChangeState(BrowserSceneController ctrl)
    {
        target = ctrl;
        stateID = (ushort)BrowserTranID.changescene;
    }

    public override void DoEnter()
    {
        target.SendMsg(new MessageBase(SSID.OPENAPP_CHANGESCENE));
    }

    public override void DoBeforeLeaving()
    { 
    }

    public override void CopyStateData(FSMStateBase state)
    {
    }

    public override void Reason()
    {
    }

    public override void Act()
    {
    }
}
