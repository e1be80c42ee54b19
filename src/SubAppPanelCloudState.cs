/*
 * Cloud state of the sub-app panel, keyed by SubAppPanelTranID.cloud. Its hooks are empty, but the
 * download state's CopyStateData animates the download button when handed this state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ObdaZa;

public class SubAppPanelCloudState : FSMStateBase
{
    public SubAppPanelCtrl target;

    public SubAppPanelCloudState(SubAppPanelCtrl ctrl)
    {
        target = ctrl;
        stateID = (ushort)SubAppPanelTranID.cloud;
    }

    public override void DoEnter()
    {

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
