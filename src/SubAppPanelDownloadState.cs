/*
 * Download state of the sub-app panel. Entering looks up the download widgets and hides the stop
 * button. CopyStateData swaps the download button for the progress area. Act asks for the app's
 * resource config until one arrives, wires the stop button, and from then on polls progress into
 * the bar and label. Reason leaves when the app's type becomes local, error, pending or
 * decompressing, and leaving restores the buttons.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ObdaZa;

public class SubAppPanelDownloadState : FSMStateBase
{
    public SubAppPanelCtrl target;

    MsgUIBehaviour pausebt;

    Slider progressbar;
    Text cursizeText;

    Button stopdownbtn;

    /// <summary>
    /// True once a resource config has arrived. It is reset on entry and on exit, so each visit
    /// requests the config again.
    /// </summary>
    bool isinitialized = false;

    public SubAppPanelDownloadState(SubAppPanelCtrl ctrl)
    {
        target = ctrl;
        stateID = (ushort)SubAppPanelTranID.download;
    }

    public override void DoEnter()
    {
        pausebt = target.GetUI("bottom/downmodel/pausedownButton");
        progressbar = target.GetUI("bottom/downmodel/downloadProgressBar").GetComponent<Slider>();
        cursizeText = target.GetUI("bottom/downmodel/progresssize").GetComponent<Text>();

        stopdownbtn = target.GetUI("bottom/downmodel/stopdownButton").GetComponent<Button>();
        // The stop button stays hidden until Act knows from the config which stop action to wire.
        target.GetUI("bottom/downmodel/stopdownButton").hide();
        isinitialized = false;
    }

    public override void DoBeforeLeaving()
    {
        target.GetUI("bottom/DownButton").show();
        target.GetUI("bottom/downmodel").hide();
        pausebt.hide();
        // This removes the stop listener added in Act, so the next visit does not stack a second
        // handler on the button.
        stopdownbtn.onClick.RemoveAllListeners();
        target.GetUI("bottom/downmodel/stopdownButton").show();
        isinitialized = false;
    }

    public override void CopyStateData(FSMStateBase state)
    {
        MsgUIBehaviour downBT = target.GetUI("bottom/DownButton");

        switch (state.ID)
        {
            case (ushort)SubAppPanelTranID.cloud:

                var downBTrect = downBT.GetComponent<RectTransform>();
                // When the passed state is the cloud state, the label fades out and the button
                // widens to 980 over 0.5 s. On completion the fade is rewound and the original
                // size restored before the button is hidden, so it looks normal when shown again.
                var textfade = downBT.GetComponentInChildren<Text>().DOFade(0, 0.5f);
                textfade.OnComplete(() => { textfade.Rewind(); });

                Vector2 size = downBTrect.sizeDelta;
                downBTrect.DOSizeDelta(new Vector2(980, downBTrect.sizeDelta.y), 0.5f, false).OnComplete(() =>
                {
                    downBTrect.sizeDelta = size;
                    downBT.hide();
                    target.GetUI("bottom/downmodel").show();
                });
                break;
            default:
                downBT.hide();
                target.GetUI("bottom/downmodel").show();
                break;
        }

    }

    public override void Reason()
    {
        // This is checked every tick, and curAppbean must be non-null here. Any type other than
        // these four keeps the panel in the download state.
        if (target.curAppbean.type == SubAppBean.LOCAL)
        {
            target.ChangeState(SubAppPanelTranID.local);
        }
        else if (target.curAppbean.type == SubAppBean.ERROR)
        {
            target.ChangeState(SubAppPanelTranID.error);
        }
        else if (target.curAppbean.type == SubAppBean.PENDING)
        {
            target.ChangeState(SubAppPanelTranID.pendingdown);
        }
        else if (target.curAppbean.type == SubAppBean.DECOMPRESSING)
        {
            target.ChangeState(SubAppPanelTranID.decompress);
        }
    }

    public override void Act()
    {
        if (!isinitialized)
        {
            // Each Act call made before a config arrives sends another request. isinitialized
            // flips only on a non-null config, so a null reply leads to a fresh request on the
            // next tick.
            target.SendMsg(new EventMessage(SSID.GET_SUBAPP_RESCONFIG, (object[] configdata) =>
            {
                target.resconfig = configdata[0] as PacketResConfig;

                if (target.resconfig != null)
                {
                    isinitialized = true;

                    pausebt.show();
                    target.GetUI("bottom/downmodel/stopdownButton").show();
                    // An UPDATE tag makes stop cancel the update; any other config makes it cancel
                    // the download.
                    if (target.resconfig.Tags.hasType(Config.Tag.UPDATE))
                    {
                        stopdownbtn.onClick.AddListener(() =>
                        {
                            target.StopUpdate();
                        });
                    }
                    else
                    {
                        stopdownbtn.onClick.AddListener(() =>
                        {
                            target.StopDown();
                        });
                    }

                }


            }, target.curAppbean.appid));

            cursizeText.text = "正在初始化下载";
        }
        else
        {
            // objs[1] must be a boxed float fraction, because a different boxed type fails the
            // unboxing cast. For example, 0.375 sets the bar to 0.375 and shows 37.5% with the
            // "0.0%" format.
            target.SendMsg(new EventMessage(SSID.SUBAPP_CONFIG_KEY, (object[] objs) =>
            {
                progressbar.value = (float)objs[1];
                cursizeText.text = "已下载" + progressbar.value.ToString("0.0%");
            }, target.curAppbean.appid));
        }
    }
}
