/*
 * Active state of the browser scene. On entry it sends ENTER_APP, then starts a coroutine on the
 * controller. The coroutine sends START_HOME, waits until the end of the frame, sends
 * START_HOMEVLII and fits the UI to the screen orientation.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ObdaZa;

public class BrowserSceneActiveState : FSMStateBase
{
    public BrowserSceneController target;
    public BrowserSceneActiveState(BrowserSceneController ctrl)
    {
        target = ctrl;
        stateID = (ushort)BrowserTranID.active;
    }

    public override void DoEnter()
    {
        Debug.Log("BrowserSceneActiveState DoEnter");
        target.SendMsg(new MessageBase(SSID.ENTER_APP));
        target.StartCoroutine(_Start());
    }

    //强制需要一帧的时间来完成UI的DestroyImmediate操作
    private IEnumerator _Start()
    {
        target.SendMsg(new MessageBase(SSID.START_HOME));
        yield return new WaitForEndOfFrame();
        target.SendMsg(new MessageBase(SSID.START_HOMEVLII));

        // Orientation fitting runs last, so it applies to the UI produced after both home
        // messages.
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
