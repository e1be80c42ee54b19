/*
 * Exit state of the extension scene controller, keyed by BrowserTranID.exit. All hooks are empty,
 * and the constructor keeps no reference to the controller it receives.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using ObdaZa;

public class ExtendSceneExitState : FSMStateBase
{
    public ExtendSceneExitState(ExtendSceneController ctrl)
    {
        stateID = (ushort)BrowserTranID.exit;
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
