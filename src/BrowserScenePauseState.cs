/*
 * Pause state of the browser scene controller, keyed by BrowserTranID.pause. It holds the
 * controller, but every hook is empty, so entering or leaving pause changes nothing here.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using ObdaZa;

public class BrowserScenePauseState : FSMStateBase
{
    public BrowserSceneController target;
    public BrowserScenePauseState(BrowserSceneController ctrl)
    {
        target = ctrl;
        stateID = (ushort)BrowserTranID.pause;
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
