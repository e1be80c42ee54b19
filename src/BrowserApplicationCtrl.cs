/*
 * Drives scene changes and app-level commands for the browser: messages switch the state machine,
 * quit, freeze time, open network settings or start a scene swap. Each swap reads the nextScene
 * field, which is set by the message handler or by OpenPacketScene. It then runs through
 * LoadSceneAsync and the _LoadSceneAsync coroutine, which tears down the active scene's ordinary
 * root objects, loads the new scene additively and sets the status and navigation bars. Finally it
 * unloads the old scene and makes nextScene the current one. The isloading flag keeps a second
 * request from starting while a swap is running.
 */
using ObdaZa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class BrowserApplicationCtrl : ApplicationController
{
    void Awake()
    {
        msgids = new ushort[]
        {
            msgIDDefine.ApplicationInitMsg,
            msgIDDefine.ApplicationActiveMsg,
            msgIDDefine.ApplicationStopMsg,
            msgIDDefine.ApplicationLoadSceneMsg,
            msgIDDefine.InstallpacketsceneMsg,
            27013,
            msgIDDefine.ApplicationLoadSceneComplete,
            msgIDDefine.ApplicationExitMsg,
            msgIDDefine.IntoBrowserSceneMsg,
            msgIDDefine.ApplicationNetSettings
        };
        // The state machine is created before this controller registers for messages; the states
        // themselves are added later, in Start.
        initFSM();
        RegisterSelf(this, msgids);
        ConvertInstance();
    }

    void Start()
    {
        // curScene starts as an empty SceneBean and is replaced only at the end of each finished
        // swap.
        curScene = new SceneBean();
        FSMStateBase state_init = new BrowserApplicationInitState(this);
        // Both states move to Active on done, so Active is also its own target.
        state_init.AddTransition(ApplicationTranID.done, ApplicationStateID.Active);
        FSMStateBase state_ative = new BrowserApplicationActiveState(this);
        state_ative.AddTransition(ApplicationTranID.done, ApplicationStateID.Active);

        RegisterState(state_init, state_ative);
    }

    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case msgIDDefine.ApplicationInitMsg:
                ChangeState(ApplicationTranID.init);
                break;
            case msgIDDefine.ApplicationActiveMsg:
                ChangeState(ApplicationTranID.active);
                break;
            case msgIDDefine.ApplicationExitMsg:
                Application.Quit();
                break;
            case msgIDDefine.ApplicationStopMsg:
                // WaitForSeconds uses scaled time, so the waits in _LoadSceneAsync stall while
                // timeScale is 0; nothing in this class sets it back.
                Time.timeScale = 0;
                break;
            case msgIDDefine.ApplicationLoadSceneMsg:
                nextScene = (msg as ObjectMessage).value as SceneBean;
                LoadSceneAsync();
                break;
            case msgIDDefine.InstallpacketsceneMsg:
                OpenPacketScene((msg as ObjectMessage).value as PacketResConfig);
                break;
            case msgIDDefine.ApplicationLoadSceneComplete:
                LoadSceneAsync();
                break;
            case msgIDDefine.IntoBrowserSceneMsg:
                // The reload is skipped when the browser scene is already current.
                if (!curScene.name.Equals("BrowserSceneugui"))
                {
                    nextScene = new SceneBean("BrowserSceneugui", SceneType.inbulid);
                    LoadSceneAsync();
                }
                break;
            case msgIDDefine.ApplicationNetSettings:
                {
                    // Only iOS and Android open network settings; other platforms do nothing.
                    switch (Application.platform)
                    {
                        case RuntimePlatform.IPhonePlayer:
                            IOSHelper.OpenNetSetting();
                            break;
                        case RuntimePlatform.Android:
                            
                            AndroidHelper.OpenNetSetting();
                            break;
                    }
                }
                break;
        }
        return true;
    }

    private bool isloading;
    public override void LoadSceneAsync()
    {
        // A request made during a swap is logged and dropped, not queued.
        if (isloading)
        {
            Debug.LogWarning("_LoadSceneAsync");
            return;
        }
        SendMsg(new ObjectMessage(msgIDDefine.ChangeScene, nextScene));
        // StartCoroutine runs the coroutine up to its first yield before returning, so isloading
        // is already true when this method returns.
        StartCoroutine(_LoadSceneAsync());
    }
    public void closeSystemUi()
    {
        // Switches to full screen and hides the status bar on iOS, or both system bars on Android;
        // showSystemUi below reverses this, with a translucent status bar over content.
        Screen.fullScreen = true;

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                IOSHelper.ShowStatusBar(false);
                break;
            case RuntimePlatform.Android:
                AndroidHelper.SwitchSystemStateBar(AndroidBarStates.Hidden);
                AndroidHelper.SwitchSystemNavigationBar(AndroidBarStates.Hidden);
                break;
        }
    }
    public void showSystemUi()
    {
        Screen.fullScreen = false;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                IOSHelper.ShowStatusBar(true);
                break;
            case RuntimePlatform.Android:

                AndroidHelper.SwitchSystemStateBar(AndroidBarStates.TranslucentOverContent);
                AndroidHelper.SwitchSystemNavigationBar(AndroidBarStates.Visible);
                break;
        }
    }

    IEnumerator _LoadSceneAsync()
    {
        isloading = true;

        yield return new WaitForSeconds(0.5f);

        foreach (var go in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            // Root objects with an InstanceMonoBehavior anywhere below them, or with any hideFlags
            // set, survive the swap. Everything else is deactivated and destroyed at once, so it
            // is gone before the new scene loads.
            if (go.GetComponentInChildren<InstanceMonoBehavior>() == null
                && go.hideFlags == HideFlags.None)
            {
                go.SetActive(false);
                GameObject.DestroyImmediate(go);
            }
        }

        yield return new WaitForEndOfFrame();

        SendMsg(new MessageBase(msgIDDefine.applicationchangeMsg));

        switch (nextScene.type)
        {
            case SceneType.inbulid:
                //load inbuild scene
                yield return SceneManager.LoadSceneAsync(nextScene.name, LoadSceneMode.Additive);
                break;
            case SceneType.extend:
                // Every packet scene loads the one scene named ExtendScene rather than a scene
                // named by nextScene.
                yield return SceneManager.LoadSceneAsync("ExtendScene", LoadSceneMode.Additive);
                break;
        }

        if (nextScene.isShowSystemUi)
        {
            showSystemUi();
        }
        else
        {
            closeSystemUi();
        }

        yield return null;

        // Unloads only if a loaded scene carries curScene's name.
        if (SceneManager.GetSceneByName(curScene.name).IsValid())
        {
            yield return SceneManager.UnloadSceneAsync(curScene.name);
        }

        Resources.UnloadUnusedAssets();
        yield return new WaitForSeconds(0.1f);
        ChangeScreenOrientation();
        // curScene and isloading change only after every step has finished, so the guard stays up
        // for the whole swap.
        curScene = nextScene;
        isloading = false;
    }

    public override int MessagePriority()
    {
        return 1000;
    }
    public void OpenPacketScene(PacketResConfig packetconfig)
    {
        if (packetconfig == null)
        {
            Debug.LogError("This packetconfig is null");
            return;
        }
        string packetid = packetconfig.packetid;

        // This controller handles the ApplicationLoadSceneComplete id passed along by calling
        // LoadSceneAsync, which then uses the nextScene built below.
        SendMsg(new OrderMessage(msgIDDefine.LoadResPacket, packetid, new ushort[] { msgIDDefine.ApplicationLoadSceneComplete }));

        // Packet scenes open landscape-right with the system bars hidden.
        nextScene = new SceneBean();
        nextScene.type = SceneType.extend;
        nextScene.isShowSystemUi = false;
        nextScene.screenOrientation = ScreenOrientation.LandscapeRight;
        nextScene.name = packetconfig.scenetemplate;
        nextScene.fid = packetid;
    }
}
