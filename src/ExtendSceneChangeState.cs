/*
 * Scene-change state of the extension scene controller, keyed by BrowserTranID.changescene. Its
 * one action is clearing the controller's sceneinfo on entry, and its other hooks are empty.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using ObdaZa;

public class ExtendSceneChangeState : FSMStateBase
{
    public ExtendSceneController target;

    public ExtendSceneChangeState(ExtendSceneController ctrl)
    {
        target = ctrl;
        stateID = (ushort)BrowserTranID.changescene;
    }

    public override void DoEnter()
    {
        //在插件的场景关闭后，重置下sceneinfo，让自己的数据只能使用一次
        target.sceneinfo = null;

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
