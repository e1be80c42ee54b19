/*
 * Scene-change state of the main scene controller, keyed by BrowserTranID.changescene. It keeps a
 * controller reference, but every hook is empty, so the transition does nothing here.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using ObdaZa;

public class MainSceneChangeState : FSMStateBase
{
    public MainSceneController target;

    public MainSceneChangeState(MainSceneController ctrl)
    {
        target = ctrl;
        stateID = (ushort)BrowserTranID.changescene;
    }

    public override void DoEnter()
    {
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
