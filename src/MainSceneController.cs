/*
 * Moves the main scene through a state machine driven by messages. Awake subscribes six MAINSCENE
 * message IDs, Start builds init, active, pause, change and exit states, and HandleMessage turns
 * each message into a transition request. The START message stores its SceneBean payload in
 * curScene before moving to the active state. This is the only scene controller here that
 * registers an exit state, reachable from the change state.
 */
using ObdaZa;

/********
描述説明Description：
记录手机端场景
********/
public class MainSceneController : SceneControllerBase
{


    void Awake()
    {
         

            // HandleMessage switches on exactly these six IDs, and RegisterSelf subscribes this
            // controller to them.
            msgids = new ushort[] { MessageDef.MAINSCENE_INIT,
            MessageDef.MAINSCENE_START,
            MessageDef.MAINSCENE_PAUSE,
            MessageDef.MAINSCENE_RESUME,
            MessageDef.MAINSCENE_CHANGE,
            MessageDef.MAINSCENE_EXIT};

            preload(); //把依赖对象 如果不在 就添加到scene
            RegisterSelf(this, msgids);

    }

    void Start()
    {



        initFSM();

        // Transition table: init goes to active, active goes to pause or change, pause goes back
        // to active, and change goes to pause or exit.
        MainSceneInitState initstate = new MainSceneInitState(this);
        initstate.AddTransition((ushort)SceneTranID.active, StateID.ActiveState);

        MainSceneActiveState activestate = new MainSceneActiveState(this);
        activestate.AddTransition((ushort)SceneTranID.pause, StateID.PauseState);
        activestate.AddTransition((ushort)SceneTranID.change, StateID.ChangeState);

        MainScenePauseState pausestate = new MainScenePauseState(this);
        pausestate.AddTransition((ushort)SceneTranID.active, StateID.ActiveState);

        MainSceneChangeState changestate = new MainSceneChangeState(this);
        changestate.AddTransition((ushort)SceneTranID.pause, StateID.PauseState);
        changestate.AddTransition((ushort)SceneTranID.exit, StateID.ExitState);

        // Unlike the other states, the exit state is built without a reference to this controller
        // and gets no outgoing transitions.
        MainSceneExitState exitstate = new MainSceneExitState();

       

        RegisterState(initstate, activestate, pausestate, changestate, exitstate);

    }



    public override bool HandleMessage(MessageBase msg)
    {

        switch (msg.msgID)
        {
            case MessageDef.MAINSCENE_INIT:
                {
                    ChangeState(SceneTranID.init);

                }
                break;
            case MessageDef.MAINSCENE_START:
                {
                    // A payload that is not a SceneBean sets curScene to null before the active
                    // transition.
                    curScene = (msg as ObjectMessage).value as SceneBean;
                    ChangeState(SceneTranID.active);

                }
                break;
            case MessageDef.MAINSCENE_PAUSE:
                {
                    ChangeState(SceneTranID.pause);
                }
                break;
            case MessageDef.MAINSCENE_RESUME:
                {
                    ChangeState(SceneTranID.active);
                }
                break;
            case MessageDef.MAINSCENE_CHANGE:
                {
                    ChangeState(SceneTranID.change);
                }
                break;
            case MessageDef.MAINSCENE_EXIT:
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
