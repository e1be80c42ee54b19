
/*
 * Moves the browser scene through a state machine driven by messages. Awake subscribes six
 * BROWSERSCENE message IDs, Start builds the init, active, pause and change states with their
 * transitions, and HandleMessage turns each received message into a transition request. The START
 * message first replaces curScene with the SceneBean it carries, so the active state sees the new
 * scene when it is entered. Each state gets this controller in its constructor, which is how it
 * reaches shared fields such as curScene.
 */
using ObdaZa;
using UnityEngine.SceneManagement;

/********
描述説明Description：
记录手机端PC平台浏览器场景
********/
public class BrowserSceneController : SceneControllerBase
{

    void Awake()
    {

        // HandleMessage switches on exactly these six IDs, and RegisterSelf below subscribes this
        // controller to them. An ID handled in the switch must also be listed here, or the message
        // never arrives.
        msgids = new ushort[] { MessageDef.BROWSERSCENE_INIT,
            MessageDef.BROWSERSCENE_START,
            MessageDef.BROWSERSCENE_PAUSE,
            MessageDef.BROWSERSCENE_RESUME,
            MessageDef.BROWSERSCENE_CHANGE,
            MessageDef.BROWSERSCENE_EXIT};


        preload(); //把依赖对象 如果不在 就添加到scene



        RegisterSelf(this, msgids);

        

    }

    void Start()
    {
        // The machine is created before any state is built, so it exists when RegisterState hands
        // the states to it.
        initFSM();

        // Transition table: init goes to active or change, active goes to pause or change, pause
        // goes back to active, and change goes to pause.
        BrowserSceneInitState initstate = new BrowserSceneInitState(this);
        initstate.AddTransition((ushort)SceneTranID.active, StateID.ActiveState);
        initstate.AddTransition((ushort)SceneTranID.change, StateID.ChangeState);

        BrowserSceneActiveState activestate = new BrowserSceneActiveState(this);
        activestate.AddTransition((ushort)SceneTranID.pause, StateID.PauseState);
        activestate.AddTransition((ushort)SceneTranID.change, StateID.ChangeState);

        BrowserScenePauseState pausestate = new BrowserScenePauseState(this);

        pausestate.AddTransition((ushort)SceneTranID.active, StateID.ActiveState);

        BrowserSceneChangeState changestate = new BrowserSceneChangeState(this);
        changestate.AddTransition((ushort)SceneTranID.pause, StateID.PauseState);


        RegisterState(initstate, activestate, pausestate, changestate);

    }

   

    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case MessageDef.BROWSERSCENE_INIT:
                {
                    ChangeState(SceneTranID.init);

                }
                break;
            case MessageDef.BROWSERSCENE_START:
                {
                    // The payload is cast with as, so a payload that is not a SceneBean sets
                    // curScene to null before the active transition.
                    curScene = (msg as ObjectMessage).value as SceneBean;
                    ChangeState(SceneTranID.active);

                }
                break;
            case MessageDef.BROWSERSCENE_PAUSE:
                {
                    ChangeState(SceneTranID.pause);
                }
                break;
            case MessageDef.BROWSERSCENE_RESUME:
                {
                    ChangeState(SceneTranID.active);
                }
                break;
            case MessageDef.BROWSERSCENE_CHANGE:
                {
                    ChangeState(SceneTranID.change);
                }
                break;
            case MessageDef.BROWSERSCENE_EXIT:
                {
                    ChangeState(SceneTranID.exit);
                }
                break;
        }

        // Every message reports true, whether or not a case matched it.
        return true;
    }

    public override int MessagePriority()
    {
        return 999;
    }
}
