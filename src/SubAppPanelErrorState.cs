/*
 * Error state of the sub-app panel. Entering requests the app's resource config, shows the
 * progress area with an error label and an empty red bar, and forwards any error bean as JSON. It
 * then wires the stop button and shows replay or resume according to the config's tags. Leaving
 * restores the buttons and bar colour, sends a SHOW_HIT tip and removes the stop listeners.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ObdaZa;

/// <summary>
/// 处理子应用面板的错误状态
/// </summary>
public class SubAppPanelErrorState : FSMStateBase
{
	public SubAppPanelCtrl target;

	MsgUIBehaviour resumebt;
	MsgUIBehaviour replaybt;

	Slider progressbar;

	Button stopdownbtn;

	public SubAppPanelErrorState(SubAppPanelCtrl ctrl)
	{
		target = ctrl;
		stateID = (ushort)SubAppPanelTranID.error;
	}

	public override void DoEnter()
	{
		target.SendMsg(new EventMessage(SSID.GET_SUBAPP_RESCONFIG, (object[] configdata) =>
		{
			target.resconfig = configdata[0] as PacketResConfig;
		}, target.curAppbean.appid));

		replaybt = target.GetUI("bottom/downmodel/replayButton");
		resumebt = target.GetUI("bottom/downmodel/resumedownButton");

		target.GetUI("bottom/downmodel/progresssize").GetComponent<Text>().text = "发生错误";
		target.GetUI("bottom/DownButton").hide(); target.GetUI("bottom/downmodel").show();

		progressbar = target.GetUI("bottom/downmodel/downloadProgressBar").GetComponent<Slider>();
		progressbar.transform.Find("FillArea").GetComponent<Image>().color = Color.red;
		progressbar.value = 0;

        if(target.curAppbean.errorbean != null)
            target.SendMsg(new ObjectMessage(SSID.SENDJSON, target.curAppbean.errorbean));

		stopdownbtn = target.GetUI("bottom/downmodel/stopdownButton").GetComponent<Button>();

        // The branch taken depends on target.resconfig at this point, whether or not the request
        // above has updated it yet.
        if (target.resconfig != null)
        {
            // Tags are tested in the order UPDATE, DECOMPRESSING, PENDINGDOWN, and the first match
            // decides. A config with none of these leaves stop without a listener and shows
            // neither extra button.
            if (target.resconfig.Tags.hasType(Config.Tag.UPDATE))
            {
                stopdownbtn.onClick.AddListener(() => { target.StopUpdate(); });
            }
            else if (target.resconfig.Tags.hasType(Config.Tag.DECOMPRESSING))
            {
                replaybt.show();
                stopdownbtn.onClick.AddListener(() => { target.StopInstall(); });
            }
            else if (target.resconfig.Tags.hasType(Config.Tag.PENDINGDOWN))
            {
                resumebt.show();
                stopdownbtn.onClick.AddListener(() => { target.StopDown(); });
            }

        }
        else
        {
            // With no config, replay is offered and stop cancels the download.
            replaybt.show();
            stopdownbtn.onClick.AddListener(() => { target.StopDown(); });
        }
    }

    public override void DoBeforeLeaving()
    {
        target.GetUI("bottom/downmodel/progresssize").GetComponent<Text>().text = "发生错误";
        target.GetUI("bottom/DownButton").show();
        target.GetUI("bottom/downmodel").hide();

        resumebt.hide();
        replaybt.hide();
        // This resets the fill from the red set on entry to the colour used outside the error
        // state.
        progressbar.transform.Find("FillArea").GetComponent<Image>().color = new Color32(249, 178, 52, 255);

        target.SendMsg(new ObjectMessage(SSID.SHOW_HIT, new TipsBean() { id = 32944 }));

        // Removing every listener drops the one added on entry, so a later entry wires exactly
        // one.
        stopdownbtn.onClick.RemoveAllListeners();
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
