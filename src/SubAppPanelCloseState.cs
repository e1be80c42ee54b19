/*
 * Closed state of the sub-app panel. Entering unsubscribes the panel from resource-config and
 * layer-started messages, clears its config and current app, scrolls the list to the top and
 * zeroes the progress bar. Leaving subscribes the panel to those two messages again.
 */
using UnityEngine;
using UnityEngine.UI;
using ObdaZa;

public class SubAppPanelCloseState : FSMStateBase
{
    public SubAppPanelCtrl target;

    public SubAppPanelCloseState(SubAppPanelCtrl ctrl)
    {
        target = ctrl;
        stateID = (ushort)SubAppPanelTranID.close;
    }

    public override void DoEnter()
    {
        target.UnRegisterSelf(target, SSID.SUBAPP_RESCONFIGCHANGED, SSID.SUBAPP_LAYER_STARTED);
        target.resconfig = null;
        target.curAppbean = null;
        // A verticalNormalizedPosition of 1 is the top of the ScrollRect.
        target.scrollrect.verticalNormalizedPosition = 1;
        target.GetUI("bottom/downmodel/downloadProgressBar").GetComponent<Slider>().value = 0;
    }

    public override void DoBeforeLeaving()
    {
        target.RegisterSelf(target, SSID.SUBAPP_RESCONFIGCHANGED, SSID.SUBAPP_LAYER_STARTED);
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
