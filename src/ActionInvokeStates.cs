/*
 * Two sets of finite-state classes for sub-apps. The panel set drives one app's detail panel
 * through SubAppPanelCtrl, and the item set drives one icon in the app list through SubAppMsgUI.
 * Each state keeps a reference to its owner. It shows owner UI in DoEnter, undoes that in
 * DoBeforeLeaving, and in Reason polls the bean's type or the resource config's tags to request a
 * transition. The resource config is fetched by sending AppAppGetResConfig with the app id. The
 * callback's first argument is stored in the owner's resconfig field, which later states then
 * read.
 */
using ObdaZa;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using System;
using Newtonsoft.Json;
using UnityEngine.Networking;


//subapp状态管理**********
#region  联网状态
public class SubAppPanelOpenState : FSMStateBase
    {
    /// <summary>
    /// Owner whose UI, bean and resconfig this state reads and writes; set once by the constructor
    /// and never changed.
    /// </summary>
    public SubAppPanelCtrl target;

    public SubAppPanelOpenState(SubAppPanelCtrl ctrl)
    {
        target = ctrl;
        stateID = (int)SubAppPanelState.open;

    }



    /// <summary>
    /// Fetches the app's resource config, then routes to exactly one state by testing, in fixed
    /// priority: error type, downloading tag, pendingdown tag, package-update tag on the config,
    /// cloud tag, local tag, decompress tag. The first match wins, so a bean tagged both cloud and
    /// downloading goes to download. If nothing matches, no ChangeState is called and the panel
    /// stays open.
    /// </summary>
    public override void DoEnter()
    {
        target.SendMsg(new EventMessage(MsgID.AppAppGetResConfig, (configdata) =>
        {
            // The as cast yields null when the first argument is not a PacketResConfig; only the
            // update check reads the config, and it tests for null first.
            target.resconfig = configdata[0] as PacketResConfig;

            Debug.Log("SubAppPanelOpenState onEnter");


            //*** 错误 
            if (target.curAppbean.type == (int)AppBeanType.error)
            {
                target.ChangeState(SubAppPanelTranID.error);
                return;
            }


            //下载中
            if (target.curAppbean.tags.hasType((int)renderType.downloading))
            {
                target.ChangeState(SubAppPanelTranID.download);
                return;
            }


            //待下载
            if (target.curAppbean.tags.hasType((int)renderType.pendingdown))
            {
                target.ChangeState(SubAppPanelTranID.pendingdown);
                return;
            }

            //包配置出来 check bundle
            if (target.resconfig != null && target.resconfig.Tags.hasType((int)renderType.packupadte))
            {
                target.ChangeState(SubAppPanelTranID.update);
                return;
            }

            //云端
            if (target.curAppbean.tags.hasType((int)renderType.cloud))
            {
                target.ChangeState(SubAppPanelTranID.cloud);
                return;
            }

            //本地
            if (target.curAppbean.tags.hasType((int)renderType.localapp))
            {

                target.ChangeState(SubAppPanelTranID.local);
                return;
            }


            //解压状态
            if (target.curAppbean.tags.hasType((int)renderType.decompress))
            {
                target.ChangeState(SubAppPanelTranID.decompress);
                return;

            }
        }



      , new object[] { target.curAppbean.appid }

      ));


    }




    /// <summary>
    /// Fills the preview list by index. Existing SteamDataImage children get the URLs first, and a
    /// prefab copy is instantiated for each URL beyond them. The panel is then notified with
    /// SubAppPanelAppdetailPreview. For example, 2 children and 4 URLs reuse 2 and create 2. A null
    /// or empty URL array returns before anything changes, without the notification.
    /// </summary>
    private void FillPreviewImages(SubAppBean bean)
    {
        Debug.Log("CreateSubAppPreviewdataOrder");
        if (bean.previewImageUrls == null || bean.previewImageUrls.Length == 0)
        {
            return;
        }

        Transform ImageRootTr = target.GetUI("preview/list").transform;

        SteamDataImage[] images = ImageRootTr.GetComponentsInChildren<SteamDataImage>();




        for (int i = 0; i < bean.previewImageUrls.Length; i++)
        {
            if (i < images.Length && images[i] != null)
            {
                images[i].uri = bean.previewImageUrls[i];

            }
            else
            {

                // Loaded inside the loop, once for every missing image.
                GameObject prefab = Resources.Load("Prefabs/controllers/UI/SteamDataImage") as GameObject;


                GameObject imageObject = GameObject.Instantiate(prefab, ImageRootTr);


                imageObject.GetComponent<SteamDataImage>().uri = bean.previewImageUrls[i];

            }
        }

        // Children past the URL count, e.g. indices 3 and 4 when 5 exist and 3 URLs arrive, are
        // passed to DestroyImmediate.
        if (images.Length > bean.previewImageUrls.Length)
        {
            for (int j = bean.previewImageUrls.Length; j < images.Length; j++)
            {
                GameObject.DestroyImmediate(images[j].gameObject);
            }

        }

        target.SendMsg(new MessageBase(MsgID.SubAppPanelAppdetailPreview));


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

public class SubAppPanelUpdateState : FSMStateBase
{
    public SubAppPanelCtrl target;

    public SubAppPanelUpdateState(SubAppPanelCtrl ctrl)
    {
        target = ctrl;
        stateID = (int)SubAppPanelState.update;

    }

    /// <summary>
    /// Hides the download button, then shows UpdateButton when the config's minver is below the
    /// integer parsed from ExtConfig.VERSION, otherwise StartButton. For example, minver 3 with
    /// VERSION "5" shows UpdateButton. The comparison uses whatever target.resconfig holds once the
    /// send returns, and int.Parse throws if VERSION is not an integer.
    /// </summary>
    public override void DoEnter()
    {
        target.SendMsg(new EventMessage(MsgID.AppAppGetResConfig, (configdata) =>
        {
            target.resconfig = configdata[0] as PacketResConfig;

        }
      , new object[] { target.curAppbean.appid }

      ));

        target.GetUI("bottom/DownButton").hide();
        if (target.resconfig.minver<int.Parse(ExtConfig.VERSION))
        {
            target.GetUI("bottom/UpdateButton").show();

        }else {
            target.GetUI("bottom/StartButton").show();

        }

        //显示图片地址
        target.SendMsg(new ObjectMessage(MsgID.SubAppPanelShowImageURI, target.curAppbean));
        Debug.Log("SubAppPanelUpdateState onEnter");

    }

    /// <summary>
    /// Restores the bar to only the download button; both alternatives are hidden because either
    /// one may have been shown on entry.
    /// </summary>
    public override void DoBeforeLeaving()
    {      

        target.GetUI("bottom/DownButton").show();
        target.GetUI("bottom/UpdateButton").hide();
        target.GetUI("bottom/StartButton").hide();
        //隐藏图片地址
        target.SendMsg(new MessageBase(MsgID.SubAppPanelHideImageURI));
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

public class SubAppPanelZipState : FSMStateBase
{
    public SubAppPanelCtrl target;

    public SubAppPanelZipState(SubAppPanelCtrl ctrl)
    {
        target = ctrl;
        stateID = (int)SubAppPanelState.zip;

    }

    /// <summary>
    /// Presents the installing phase: a full progress bar, the installing label and no stop button.
    /// </summary>
    public override void DoEnter()
    {
        target.GetUI("bottom/downmodel/downloadProgressBar").GetComponent<Slider>().value = 1;
        target.GetUI("bottom/downmodel").show();
        target.GetUI("bottom/DownButton").hide();

        target.GetUI("bottom/downmodel/stopdownButton").hide();
        target.GetUI("bottom/downmodel/progresssize").GetComponent<Text>().text = "正在安装";


    }

    /// <summary>
    /// Reverses DoEnter's visibility changes; the bar value and label text are left as they were
    /// set.
    /// </summary>
    public override void DoBeforeLeaving()
    {
        target.GetUI("bottom/downmodel").hide();

        target.GetUI("bottom/DownButton").show();

        target.GetUI("bottom/downmodel/stopdownButton").show();

    }


    public override void CopyStateData(FSMStateBase state)
    {

    }

    /// <summary>
    /// Neither branch returns. A type cannot be both local and error, so at most one transition is
    /// requested per call.
    /// </summary>
    public override void Reason()
    {
        if (target.curAppbean.type == (int)AppBeanType.loacl)
        {
            target.ChangeState((int)SubAppPanelTranID.local);

        }
        if (target.curAppbean.type == (int)AppBeanType.error)
        {
            target.ChangeState((int)SubAppPanelTranID.error);

        }



    }

    public override void Act()
    {

    }
}

//待更新状态 等待更新*
public class SubAppPendingDownState : FSMStateBase
{
    public SubAppPanelCtrl target;

    public SubAppPendingDownState(SubAppPanelCtrl ctrl)
    {
        target = ctrl;
        stateID = (int)SubAppPanelState.pendingdown;

    }

    /// <summary>
    /// Cached in DoEnter so DoBeforeLeaving hides and unhooks the same objects; DoBeforeLeaving
    /// relies on DoEnter having run first.
    /// </summary>
    MsgUIBehaviour resumebt;

    Button stopdownbtn;

    /// <summary>
    /// Shows the download area in a waiting state at zero progress, refreshes the config, then
    /// wires the stop button. It calls StopUpdate when the config carries the package-update tag,
    /// and StopDown otherwise.
    /// </summary>
    public override void DoEnter()
    {


        target.GetUI("bottom/DownButton").hide();
        target.GetUI("bottom/downmodel").show();
        resumebt = target.GetUI("bottom/downmodel/resumedownButton");
        resumebt.show();

        Slider progressBar = target.GetUI("bottom/downmodel/downloadProgressBar").GetComponent<Slider>();
        Text progressText = target.GetUI("bottom/downmodel/progresssize").GetComponent<Text>();

        progressBar.value = 0;
        progressText.text = "等待下载";


        target.SendMsg(new EventMessage(MsgID.AppAppGetResConfig, (configdata) =>
           {
               target.resconfig = configdata[0] as PacketResConfig;

           }
         , new object[] { target.curAppbean.appid }

         ));

        stopdownbtn = target.GetUI("bottom/downmodel/stopdownButton").GetComponent<Button>();


        // A null config falls through to StopDown.
        if (target.resconfig!=null&&target.resconfig.Tags.hasType((int)renderType.packupadte))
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

    public override void DoBeforeLeaving()
    {


        target.GetUI("bottom/DownButton").show();
        target.GetUI("bottom/downmodel").hide();
        resumebt.hide();
        // Clearing all listeners drops the one added in DoEnter, so re-entering does not stack
        // handlers.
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

//****************
//***子项状态
//********************
#region  联网状态

public class SubAppUICloudState : FSMStateBase
{
    public SubAppMsgUI target;

    public SubAppUICloudState(SubAppMsgUI ctrl)
    {
        target = ctrl;
        stateID = (int)SubAppUIState.cloud;

    }

    private Material greyMat;

    /// <summary>
    /// Gives the icon this state's own instance of the grey material, created on first entry; the
    /// local state swaps in the normal one.
    /// </summary>
    public override void DoEnter()
    {
        if (greyMat == null)
        {
            greyMat = UnityEngine.Object.Instantiate(Resources.Load<Material>("Shaders/grey"));
        }
        target.icon.GetComponent<RawImage>().material = greyMat;
    }

    public override void DoBeforeLeaving()
    {

    }


    public override void CopyStateData(FSMStateBase state)
    {

    }

    /// <summary>
    /// Only a downloading type moves the icon out of the cloud state.
    /// </summary>
    public override void Reason()
    {

        //下载
        if (target.data.type==(int)AppBeanType.downloading)
        {
            target.ChangeState((int)SubAppUITranID.download);
            return;

        }


    }

    public override void Act()
    {

    }



}

public class SubAppUIDelState : FSMStateBase
{
    public SubAppMsgUI target;

    public SubAppUIDelState(SubAppMsgUI ctrl)
    {
        target = ctrl;
        stateID = (int)SubAppUIState.del;

    }


    public override void CopyStateData(FSMStateBase state)
    {

    }

    /// <summary>
    /// Shows the delete overlay, strips the icon button's click handlers, and subscribes to
    /// AppMsgDelCancel only while in this mode.
    /// </summary>
    public override void DoEnter()
    {
        target.delmodel.show(true);
        target.button.onClick.RemoveAllListeners();
        target.RegisterSelf(target, new ushort[] { MsgID.AppMsgDelCancel });
    }

    /// <summary>
    /// Unsubscribes and hides the overlay, then attaches a click handler that sends AppMsgDelCancel
    /// followed by AppMsgDelApp with this item's bean. RemoveAllListeners on the next entry clears
    /// that handler again.
    /// </summary>
    public override void DoBeforeLeaving()
    {

        target.UnRegisterSelf(target, new ushort[] { MsgID.AppMsgDelCancel });
        target.delmodel.hide(true);
        target.button.onClick.AddListener(() =>
        {
            target.SendMsg(new MessageBase(MsgID.AppMsgDelCancel));
            target.SendMsg(new ObjectMessage(MsgID.AppMsgDelApp, target.data));
        });

    }


    /// <summary>
    /// Leaves only once the bean's type becomes cloud.
    /// </summary>
    public override void Reason()
    {

        if(target.data.type==(int)AppBeanType.cloud)
        {
            target.ChangeState((int)SubAppUITranID.cloud);
            return;

        }



    }

    public override void Act()
    {

    }


}


public class SubAppUIDownState : FSMStateBase
{
    public SubAppMsgUI target;

    public SubAppUIDownState(SubAppMsgUI ctrl)
    {
        target = ctrl;
        stateID = (int)SubAppUIState.downloading;

    }



    public override void CopyStateData(FSMStateBase state)
    {

    }

    public override void DoEnter()
    {
        target.downmodel.show(false);



    }

    public override void DoBeforeLeaving()
    {
        target.downmodel.hide(false);
    }


    /// <summary>
    /// Checks local, cloud, decompress and error in that order. On local it first sends
    /// unloadpicture with the bean, then switches.
    /// </summary>
    public override void Reason()
    {
        if (target.data.type == (int)AppBeanType.loacl)
        {

            target.SendMsg(new ObjectMessage(MsgID.unloadpicture, target.data));
            target.ChangeState((int)SubAppUITranID.local);
            return;
        }

        //当前状态兼容几种状态

        if (target.data.type == (int)AppBeanType.cloud)
        {
            target.ChangeState((int)SubAppUITranID.cloud);
            return;
        }

        if(target.data.type==(int)AppBeanType.decompress)
        {
            target.ChangeState((int)SubAppUITranID.decompress);
            return ;
        }

        if(target.data.type==(int)AppBeanType.error)
        {
            target.ChangeState((int)SubAppUITranID.error);
            return;
        }
    }

    /// <summary>
    /// Each Act asks for this app's progress and writes the callback's second value, cast to float,
    /// into the bar's fill amount; 0.4 fills 40 percent. The cast throws if that value is not a
    /// boxed float.
    /// </summary>
    public override void Act()
    {
        //兼容
        if (target.data.type == (int)AppBeanType.pendingdown)
        {
            // A pendingdown bean shares this state (Init sends it here) but skips the query, so
            // its bar keeps its last value.
            return;
        }

        target.SendMsg(new EventMessage(MsgID.AppMsgProgressChanged, (objs) =>
        {
            target.progressBar.fillAmount = (float)objs[1];
        }

        , new object[] { target.data.appid }
        ));
    }
}

//错误状态
public class SubAppUIErrorState : FSMStateBase
{
    public SubAppMsgUI target;

    public SubAppUIErrorState(SubAppMsgUI ctrl)
    {
        target = ctrl;
        stateID = (int)SubAppUIState.error;

    }

    

    /// <summary>
    /// Shows the error overlay, fetches the config, and picks the message from the config as it
    /// stands after the send. The connectfailed tag shows the install-failed text; anything else,
    /// including a null config, shows the download-failed text.
    /// </summary>
    public override void DoEnter()
    {

        target.errormodel.show(false);
        //判断错误类型
        
        target.SendMsg(new EventMessage(MsgID.AppAppGetResConfig, (configdata) =>
        {
            target.resconfig = configdata[0] as PacketResConfig;
        }
      , new object[] { target.data.appid }

      ));

        Text text = target.errormodel.transform.Find("message").GetComponent<Text>();
        if (target.resconfig!=null && target.resconfig.Tags.hasType((int)renderType.connectfailed))
        {
            text.text = "安装失败;(";
        }
        else
        {
            text.text = "下载失败;(";

        }


    }

    public override void DoBeforeLeaving()
    {
        target.errormodel.hide(false);

    }


    public override void CopyStateData(FSMStateBase state)
    {

    }

    /// <summary>
    /// Acts only once the bean's type is no longer error. Config tags are tested before the type,
    /// so connectfailed sends the icon to decompress and outsitepacket to download even when the
    /// type is cloud or local.
    /// </summary>
    public override void Reason()
    {

        //撤销错误状态
        if(target.data!=null&& target.data.type != (int)AppBeanType.error)
        {

            //config 判断解压状态
            if (target.resconfig!=null&&target.resconfig.Tags.hasType((int)renderType.connectfailed))
            {
                target.ChangeState((int)SubAppUITranID.decompress);

                return ;

            }


            //判断是否是站点更新
            if (target.resconfig!=null && target.resconfig.Tags.hasType((int)renderType.outsitepacket))
            {
                target.ChangeState((int)SubAppUITranID.download);

                return;

            }


            if(target.data.type==(int)AppBeanType.cloud)
            {
                target.ChangeState((int)SubAppUITranID.cloud);
                return;
            }

            if(target.data.type==(int)AppBeanType.loacl)
            {
                target.ChangeState((int)SubAppUITranID.local);
                return;

            }
        }
    }

    public override void Act()
    {

    }



}


public class SubAppUIInitState : FSMStateBase
{
    public SubAppMsgUI target;

    public SubAppUIInitState(SubAppMsgUI ctrl)
    {
        target = ctrl;
        stateID = (int)SubAppUIState.init;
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

    /// <summary>
    /// Maps the bean's type to the first real state. A null bean keeps the icon in init until a
    /// later Reason call, and so does any type not listed, such as downloading.
    /// </summary>
    public override void Reason()
    {

        if (target.data != null)
        {
            //当前该appbean 有234567
            if (target.data.type == (int)AppBeanType.cloud)
            {
                target.ChangeState((int)SubAppUITranID.cloud);
                return;
            }


            if (target.data.type == (int)AppBeanType.pendingdown)
            {
                target.ChangeState((int)SubAppUITranID.download);
                return;
            }
            if (target.data.type == (int)AppBeanType.loacl)
            {
                target.ChangeState((int)SubAppUITranID.local);
                return;
            }
            if (target.data.type == (int)AppBeanType.update)
            {
                target.ChangeState((int)SubAppUITranID.update);
                return;
            }
            if (target.data.type == (int)AppBeanType.decompress)
            {
                target.ChangeState((int)SubAppUITranID.decompress);
                return;
            }

            if (target.data.type == (int)AppBeanType.error)
            {
                target.ChangeState((int)SubAppUITranID.error);
                return;
            }




        }
    }

    public override void Act()
    {

    }



}

public class SubAppUILocalState : FSMStateBase
{
    public SubAppMsgUI target;

    public SubAppUILocalState(SubAppMsgUI ctrl)
    {
        target = ctrl;
        stateID = (int)SubAppUIState.loacl;

    }

    private Material normalMat;

    /// <summary>
    /// Subscribes to AppMsgDel, switches the icon to this state's instance of the normal material,
    /// and refreshes resconfig for Reason.
    /// </summary>
    public override void DoEnter()
    {


        target.RegisterSelf(target, new ushort[] { MsgID.AppMsgDel });

        //change icom to active
        if (normalMat == null)
        {
            normalMat = UnityEngine.Object.Instantiate(Resources.Load<Material>("Shaders/normal"));
        }
        target.icon.GetComponent<RawImage>().material = normalMat;

        target.SendMsg(new EventMessage(MsgID.AppAppGetResConfig, (configdata) =>
        {
            target.resconfig = configdata[0] as PacketResConfig;
        }
      , new object[] { target.data.appid }

      ));
    }

    public override void DoBeforeLeaving()
    {
        target.UnRegisterSelf(target, new ushort[] { MsgID.AppMsgDel });


    }


    public override void CopyStateData(FSMStateBase state)
    {

    }

    /// <summary>
    /// The package-update tag is tested before the type, so a local app with that tag moves to
    /// update.
    /// </summary>
    public override void Reason()
    {


        //判断更新opt 断网状态 
        if (target.resconfig != null && target.resconfig.Tags.hasType((int)renderType.packupadte))
        {
            target.ChangeState((int)SubAppUITranID.update);
            return;
        }


        if (target.data.type == (int)AppBeanType.cloud)
        {

            target.ChangeState((int)SubAppUITranID.cloud);
            return;

        }





    }

    /// <summary>
    /// Long-press detection: AppMsgDel is sent when target.pressed holds and at least 0.8 s have
    /// passed since target.curtime, e.g. curtime 10.0 and Time.time 10.8. It is sent again on every
    /// Act call while the press lasts.
    /// </summary>
    public override void Act()
    {
        if (target.pressed)
        {
            if (Time.time - target.curtime >= 0.8f)
            {
                target.SendMsg(new MessageBase(MsgID.AppMsgDel));
            }
        }


    }

}

public class SubAppUIUpdateState : FSMStateBase
{
    public SubAppMsgUI target;

    public SubAppUIUpdateState(SubAppMsgUI ctrl)
    {
        target = ctrl;
        stateID = (int)SubAppUIState.update;

    }



    public override void CopyStateData(FSMStateBase state)
    {

    }

    /// <summary>
    /// Returns to local only when the config is loaded, lacks the package-update tag, and the type
    /// is local. A null config keeps the icon in update unless the type turns cloud.
    /// </summary>
    public override void Reason()
    {

        if (target.resconfig != null && !target.resconfig.Tags.hasType((int)renderType.packupadte) && target.data.type == (int)AppBeanType.loacl)
        {
            target.ChangeState((int)SubAppUITranID.local);
            return;
        }

        if (target.data.type == (int)AppBeanType.cloud)
        {
            target.ChangeState((int)SubAppUITranID.cloud);
            return;

        }




    }

    /// <summary>
    /// Same 0.8 s long-press rule as the local state.
    /// </summary>
    public override void Act()
    {
        if (target.pressed)
        {
            if (Time.time - target.curtime >= 0.8f)
            {
                target.SendMsg(new MessageBase(MsgID.AppMsgDel));

            }
        }
    }


    /// <summary>
    /// AppMsgDel is subscribed only in local and update, the two states whose Act can send it.
    /// </summary>
    public override void DoEnter()
    {
        target.RegisterSelf(target, new ushort[] { MsgID.AppMsgDel });



    }

    public override void DoBeforeLeaving()
    {
        target.UnRegisterSelf(target, new ushort[] { MsgID.AppMsgDel });
    }




}

public class SubAppUIZipState : FSMStateBase
{
    public SubAppMsgUI target;

    public SubAppUIZipState(SubAppMsgUI ctrl)
    {
        target = ctrl;
        stateID = (int)SubAppUIState.zip;

    }

    /// <summary>
    /// Reuses the download overlay to show the unpacking phase.
    /// </summary>
    public override void DoEnter()
    {
        target.downmodel.show(false);
    }

    public override void DoBeforeLeaving()
    {
        target.downmodel.hide(false);
    }


    public override void CopyStateData(FSMStateBase state)
    {

    }

    /// <summary>
    /// Like the download state's Reason but with no decompress branch. A null bean keeps the icon
    /// here, and local also sends unloadpicture before switching.
    /// </summary>
    public override void Reason()
    {


        if (target.data != null)
        {
            if (target.data.type == (int)AppBeanType.cloud)
            {

                target.ChangeState((int)SubAppUITranID.cloud);
                return;
            }
            if (target.data.type == (int)AppBeanType.error)
            {

                target.ChangeState((int)SubAppUITranID.error);
                return;
            }

            if (target.data.type == (int)AppBeanType.loacl)
            {
                target.SendMsg(new ObjectMessage(MsgID.unloadpicture, target.data));
                target.ChangeState((int)SubAppUITranID.local);


            }



        }

    }

    public override void Act()
    {

    }



}
#endregion

#endregion
