/*
 * Local state of the sub-app panel. Entering swaps the download button for the start button and
 * requests the app's resource config. Each Reason tick moves to the update state once that config
 * carries the UPDATE tag, and leaving swaps the buttons back.
 */
using DG.Tweening;
using UnityEngine;
using ObdaZa;

public class SubAppPanelLocalState : FSMStateBase
{
	public SubAppPanelCtrl target;

	public SubAppPanelLocalState(SubAppPanelCtrl ctrl)
	{
		target = ctrl;
		stateID = (ushort)SubAppPanelTranID.local;
	}

	public override void Act()
	{
	}

	public override void Reason()
	{
		// The null check covers ticks that run before the config reply has set resconfig.
		if (target.resconfig != null && target.resconfig.Tags.hasType(Config.Tag.UPDATE))
		{
			target.ChangeState(SubAppPanelTranID.update);
		}
	}

	public override void CopyStateData(FSMStateBase state)
	{
		base.CopyStateData(state);
	}

	public override void DoBeforeLeaving()
	{
		target.GetUI("bottom/StartButton").hide();
		target.GetUI("bottom/DownButton").show();
	}

	public override void DoEnter()
	{
        Debug.Log("SubAppPanelLocalState onEnter");
		target.GetUI("bottom/DownButton").hide();
		target.GetUI("bottom/StartButton").show();
        target.SendMsg(new EventMessage(SSID.GET_SUBAPP_RESCONFIG, (object[] configdata) =>
        {
            target.resconfig = configdata[0] as PacketResConfig;
        }, target.curAppbean.appid));
	}
}
