/*
 * Active state of the main scene controller. On entry it sends ENTER_MAIN, then fits the UI to the
 * current screen orientation. Its remaining hooks are empty.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using ObdaZa;

public class MainSceneActiveState : FSMStateBase
{

    public MainSceneController target;
    public MainSceneActiveState(MainSceneController ctrl)
    {
        target = ctrl;
        stateID = (ushort)BrowserTranID.active;
    }

    public override void DoEnter()
    {

        target.SendMsg(new MessageBase(SSID.ENTER_MAIN));
        target.FitUIScreenOrientation();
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
