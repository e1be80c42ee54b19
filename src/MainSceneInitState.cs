/*
 * Init state of the main scene controller, keyed by BrowserTranID.init. Entering does nothing,
 * while the data-copy and leaving hooks defer to the FSMStateBase behaviour.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using ObdaZa;

public class MainSceneInitState : FSMStateBase
{

    public MainSceneController target;
    public MainSceneInitState(MainSceneController ctrl)
    {
        target = ctrl;
        stateID = (ushort)BrowserTranID.init;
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
    }
}
