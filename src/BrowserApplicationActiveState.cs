/*
 * Active state of the browser application's boot state machine. On entry it hides the Android
 * splash view. If no "userbean" entry is stored and no next scene is queued, it queues
 * "mainSceneugui" and starts loading it. Each Reason tick pumps ThreadsHelper.
 */
using DG.Tweening;
using UnityEngine;
using Vuforia;
using ObdaZa;

public class BrowserApplicationActiveState : FSMStateBase
{
    public BrowserApplicationCtrl target;

    public BrowserApplicationActiveState(BrowserApplicationCtrl ctrl)
    {
        target = ctrl;
        stateID = (ushort)SS_BootTranID.active;
    }

    public override void DoEnter()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidHelper.HideSplashView();
        }

        DataBase db = new DataBase("userbean");
        // A nextScene that is already set is left untouched, so this branch never replaces a
        // queued scene.
        if (db.Value == null && target.nextScene == null)
        {
            target.nextScene = new SceneBean();
            target.nextScene.name = "mainSceneugui";
            
            target.LoadSceneAsync();
        }
    }

    public override void DoBeforeLeaving()
    {
    }

    public override void CopyStateData(FSMStateBase state)
    {
    }

    public override void Reason()
    {
        ThreadsHelper.Update();
    }

    public override void Act()
    {
    }
}
