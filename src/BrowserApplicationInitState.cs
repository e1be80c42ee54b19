/*
 * Initial state of the browser application's boot state machine. Entering it caps the frame rate
 * at 30 and keeps the app running in the background. It also installs the handler the controller
 * runs when a screen orientation change ends, registers a Vuforia init-error callback and sends
 * ENTER_BROWSERSCENE. Each Reason tick pumps ThreadsHelper.
 */
using DG.Tweening;
using System.Threading;
using UnityEngine;
using Vuforia;
using ObdaZa;

public class BrowserApplicationInitState : FSMStateBase
{
    public BrowserApplicationCtrl target;
    public BrowserApplicationInitState(BrowserApplicationCtrl ctrl)
    {
        target = ctrl;
        stateID = (ushort)SS_BootTranID.init;
    }

    public override void DoEnter()
    {
        Application.targetFrameRate = 30;
        Thread.CurrentThread.IsBackground = true;
        Application.runInBackground = true;

        // The lambda reads target.nextScene when it runs, not when it is assigned, so LOADAPP
        // carries whatever scene is queued at the end of the orientation change.
        target.onScreenOrientationChangeEnd = () =>
        {
            // 若当前是进入子应用场景则恢复子应用面板状态.
            target.SendMsg(new MessageBase(SSID.SUBAPPPANEL_RESTORE));
            // 恢复应用.
            target.SendMsg(new ObjectMessage(SSID.LOADAPP, target.nextScene));
        };

        VuforiaRuntime.Instance.RegisterVuforiaInitErrorCallback(vuforiaInitErrorCallback);

        target.SendMsg(new MessageBase(SSID.ENTER_BROWSERSCENE));
    }

    private void vuforiaInitErrorCallback(VuforiaUnity.InitError error)
    {
        TipsBean tipsbean = new TipsBean()
        {
            title = "非常抱歉",
            message = "AR功能出错啦，请重启应用",
            buttonNames = new string[] { "重启应用", "取消" },
            yesmsgs = new MessageBase[] { new MessageBase(SSID.RESTART_APP) }
        };

        switch (error)
        {
            case VuforiaUnity.InitError.INIT_EXTERNAL_DEVICE_NOT_DETECTED:
                break;
            case VuforiaUnity.InitError.INIT_LICENSE_ERROR_MISSING_KEY:
                break;
            case VuforiaUnity.InitError.INIT_LICENSE_ERROR_INVALID_KEY:
                break;
            case VuforiaUnity.InitError.INIT_LICENSE_ERROR_NO_NETWORK_PERMANENT:
                break;
            case VuforiaUnity.InitError.INIT_LICENSE_ERROR_NO_NETWORK_TRANSIENT:
                break;
            case VuforiaUnity.InitError.INIT_LICENSE_ERROR_CANCELED_KEY:
                break;
            case VuforiaUnity.InitError.INIT_LICENSE_ERROR_PRODUCT_TYPE_MISMATCH:
                break;
            case VuforiaUnity.InitError.INIT_DEVICE_NOT_SUPPORTED:
                // Of the listed errors, only an unsupported device clears isSystemCtrl. Every
                // other error leaves it at TipsBean's default value.
                tipsbean.isSystemCtrl = false;
                break;
            case VuforiaUnity.InitError.INIT_NO_CAMERA_ACCESS:
                break;
            case VuforiaUnity.InitError.INIT_ERROR:
                break;
        }

        Debug.LogError("VuforiaUnity.InitError =" + error);

        // A system-controlled tip shows the restart dialog through SHOWTIPS. Otherwise the error
        // is only logged above and the mask is dismissed.
        if (tipsbean.isSystemCtrl)
        {
            target.SendMsg(new ObjectMessage(SSID.SHOWTIPS, tipsbean));
        }
        else
        {
            target.SendMsg(new MessageBase(SSID.DISABLE_MASK));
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
