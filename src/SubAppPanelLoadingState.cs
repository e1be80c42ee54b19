/*
 * Loading state of the sub-app panel. Entering shows the start button as a non-interactive
 * "loading" label and hides the download and back buttons. Leaving reverses each change and
 * restores the start label and interaction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ObdaZa;

public class SubAppPanelLoadingState : FSMStateBase
{
	public SubAppPanelCtrl target;

	public SubAppPanelLoadingState(SubAppPanelCtrl ctrl)
	{
		target = ctrl;
		stateID = (ushort)SubAppPanelTranID.loading;
	}

    public override void DoEnter()
	{
		target.GetUI("bottom/StartButton").show();
		target.GetUI("bottom/DownButton").hide();
        target.GetUI("title/backButton").hide();

        target.GetUI("bottom/StartButton").GetComponentInChildren<Text>().text = "加载中...";
        target.GetUI("bottom/StartButton").unableInteract();
    }

	public override void DoBeforeLeaving()
	{
        target.GetUI("bottom/StartButton").hide();
        target.GetUI("bottom/DownButton").show();
        target.GetUI("title/backButton").show();

        target.GetUI("bottom/StartButton").GetComponentInChildren<Text>().text = "开始";
        target.GetUI("bottom/StartButton").enableInteract();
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
