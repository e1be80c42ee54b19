/*
 * Moves the extend scene through a state machine driven by messages. Awake subscribes six
 * EXTENDSCENE message IDs, and Start presets curScene and then builds the init, active, pause and
 * change states with their transitions. HandleMessage maps each message to a transition request.
 * START also replaces curScene with the SceneBean in its payload. Each state receives this
 * controller, so the states share curScene through it.
 */
using ObdaZa;
using UnityEngine;

/********
描述説明Description：
记录手机端场景
********/
public class ExtendSceneController : SceneControllerBase
{
    public ResloadInfo sceneinfo;
    


    void Awake()
    {

        // HandleMessage switches on exactly these six IDs, and RegisterSelf subscribes this
        // controller to them. Any new case must be added here too.
        msgids = new ushort[] { MessageDef.EXTENDSCENE_INIT,
            MessageDef.EXTENDSCENE_START,
            MessageDef.EXTENDSCENE_PAUSE,
            MessageDef.EXTENDSCENE_RESUME,
            MessageDef.EXTENDSCENE_CHANGE,
            MessageDef.EXTENDSCENE_EXIT};


        preload(); //把依赖对象 如果不在 就添加到scene

        RegisterSelf(this, msgids);

    }

    void Start()
    {

        // curScene is set before the states exist, so it holds a built-in scene even if no
        // EXTENDSCENE_START has arrived. A later START replaces it.
        curScene = new SceneBean("ExtendScene", SceneType.inbulid);
        initFSM();

        // Transition table: init goes only to active, active goes to pause or change, pause goes
        // back to active, and change goes to pause.
        ExtendSceneInitState initstate = new ExtendSceneInitState(this);
        initstate.AddTransition((ushort)SceneTranID.active, StateID.ActiveState);

        ExtendSceneActiveState activestate = new ExtendSceneActiveState(this);
        activestate.AddTransition((ushort)SceneTranID.pause, StateID.PauseState);
        activestate.AddTransition((ushort)SceneTranID.change, StateID.ChangeState);

        ExtendScenePauseState pausestate = new ExtendScenePauseState(this);
        pausestate.AddTransition((ushort)SceneTranID.active, StateID.ActiveState);

        ExtendSceneChangeState changestate = new ExtendSceneChangeState(this);
        changestate.AddTransition((ushort)SceneTranID.pause, StateID.PauseState);


        RegisterState(initstate, activestate, pausestate, changestate);



    }
    

    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case MessageDef.EXTENDSCENE_INIT:
                {
                    ChangeState(SceneTranID.init);

                }
                break;
            case MessageDef.EXTENDSCENE_START:
                {
                    // A payload that is not a SceneBean leaves curScene null when the active state
                    // is entered.
                    curScene = (msg as ObjectMessage).value as SceneBean;
                    ChangeState(SceneTranID.active);

                }
                break;
            case MessageDef.EXTENDSCENE_PAUSE:
                {
                    ChangeState(SceneTranID.pause);
                }
                break;

            case MessageDef.EXTENDSCENE_RESUME:
                {
                    ChangeState(SceneTranID.active);
                }
                break;
            case MessageDef.EXTENDSCENE_CHANGE:
                {
                    ChangeState(SceneTranID.change);
                }
                break;
            case MessageDef.EXTENDSCENE_EXIT:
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
