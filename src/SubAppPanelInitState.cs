/*
 * Init state of the sub-app panel. Entering attaches click handlers that route the back, download,
 * update, start, pause, resume and replay buttons to the panel controller. Its other hooks are
 * empty.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ObdaZa;

public class SubAppPanelInitState : FSMStateBase
{
	public SubAppPanelCtrl target;

	public SubAppPanelInitState(SubAppPanelCtrl ctrl)
	{
		target = ctrl;
		stateID = (ushort)SubAppPanelTranID.init;
	}

	public override void DoEnter()
	{
		target.GetUI("title/backButton").GetComponent<Button>().onClick.AddListener(() => { target.close(true); });
        target.GetUI("bottom/DownButton").GetComponent<Button>().onClick.AddListener(() => { target.StartDown(); });
        // The update handler reads target.curAppbean at click time, not when it is attached, so
        // REQ_UPDATE_PACKET carries whichever app the panel shows then.
        target.GetUI("bottom/UpdateButton").GetComponent<Button>().onClick.AddListener(() => { target.SendMsg(new ObjectMessage(SSID.REQ_UPDATE_PACKET, target.curAppbean)); });
        target.GetUI("bottom/StartButton").GetComponent<Button>().onClick.AddListener(() => { target.OpenSubAppScene(); });

        MsgUIBehaviour pausebt = target.GetUI("bottom/downmodel/pausedownButton");
        MsgUIBehaviour resumebt = target.GetUI("bottom/downmodel/resumedownButton");
        MsgUIBehaviour replaybt = target.GetUI("bottom/downmodel/replayButton");
        pausebt.GetComponent<Button>().onClick.AddListener(() => { target.PauseDown(); });
        resumebt.GetComponent<Button>().onClick.AddListener(() => { target.ResumeDown(); });
        replaybt.GetComponent<Button>().onClick.AddListener(() => { target.RestartDown(); });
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
