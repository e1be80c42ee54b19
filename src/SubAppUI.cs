/*
 * Manages the grid of sub-app entries in a scroll view, together with pull-to-refresh. Each
 * ADDSUBAPP message creates or reuses one prefab instance per appid and hands it the bean.
 * Releasing the list after pulling it down past a threshold sends REQUESTSUBAPPS and plays a
 * refresh animation, which the next ADDSUBAPP or a 10 s timer ends. Other messages toggle a delete
 * mode that disables the pull, change the grid alignment, or show an error view whose button opens
 * network settings or re-requests the list.
 */
using ObdaZa;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;

public class SubAppUI : UIControllerBase, IEndDragHandler, IPointerClickHandler
{
    // sense --begin
    private ScrollRect view;
    /// <summary>
    /// Entries keyed by appid. The count drives both the refresh guard and the grid alignment.
    /// </summary>
    private Dictionary<string, GameObject> cloudsubapps = new Dictionary<string, GameObject>();
    private Animator refreshanim;
    private GridLayoutGroup grid;
    /// <summary>
    /// Set by OPENTOUCHALLSUBAPP and cleared by OPENPANINALLSUBAPP. While it is true, releasing a
    /// drag never refreshes.
    /// </summary>
    private bool isdelmodel = false;

    // sense --end


    // sense --begin
    private void Awake()
    {
        msgids = new ushort[]
        {
            (ushort) MessageTypeID.ADDSUBAPP,
            (ushort) MessageTypeID.REFRESHSUBUI,
            (ushort) MessageTypeID.REFRESHSUBAPP,
            (ushort) MessageTypeID.OPENTOUCHALLSUBAPP,
            (ushort) MessageTypeID.OPENPANINALLSUBAPP,
            (ushort) MessageTypeID.NETWORKERROR,
            (ushort) MessageTypeID.SETPANIN,
            (ushort) MessageTypeID.SETTOUCH
        };
        RegisterSelf(this, msgids);
        view = GetComponent<ScrollRect>();
        // The grid is taken from the scroll view's content, which is also the parent of the
        // created entries.
        grid = view.content.GetComponent<GridLayoutGroup>();
    }

    private void Start()
    {
        refreshanim = GetUI("refreshport").GetComponentInChildren<Animator>();

        initcustomtips();

        if (!Config.ISIPHONEX)
        {
            // Start runs once, so the 1.2× cell enlargement is never applied twice.
            grid.cellSize = grid.cellSize * 1.2f;
        }
    }

    public void OnEndDrag(PointerEventData data)
    {
        if(!isdelmodel)
            refresh();
    }

    public void OnPointerClick(PointerEventData data)
    {
    }


    // sense --end


    public override bool HandleMessage(MessageBase msg)
    {
        var msgid = msg.msgID;
        switch (msgid)
        {
            case (ushort) MessageTypeID.ADDSUBAPP:
            {
                if (refreshanim != null)
                {
                    // Any arriving entry ends a running refresh animation before the entry is
                    // created.
                    if (refreshanim.GetCurrentAnimatorStateInfo(0).IsName("refresh"))
                    {
                        refreshfinish();
                    }
                }

                SubAppBean bean = (msg as ObjectMessage).value as SubAppBean;
                createSubApp(bean);
            }
                break;
            
            case (ushort)MessageTypeID.OPENTOUCHALLSUBAPP:
            {
                isdelmodel = true;
                break;
            }
            
            case (ushort)MessageTypeID.OPENPANINALLSUBAPP:
            {
                isdelmodel = false;
                break;
            }
            case (ushort) MessageTypeID.SETTOUCH:
            {
                grid.childAlignment = TextAnchor.UpperLeft;
                // Touch mode left-aligns the grid with a 56-unit inset; panning mode below centres
                // it with none.
                grid.padding.left = 56;
            }
                break;

            case (ushort) MessageTypeID.SETPANIN:
            {
                grid.childAlignment = TextAnchor.UpperCenter;
                grid.padding.left = 0;
            }
                break;


            case (ushort) MessageTypeID.NETWORKERROR:
            {
                // The error view is shown first; its text and button are then chosen by the
                // current network state.
                GetUI("Viewport/error").open();
                if (Config.getNetState() == NetState.NotReachable)
                {
                    GetUI("Viewport/error/errormsg").GetComponent<Text>().text =
                        TipString.errors.WIFI_OPEN_DATASTREAM;
                    GetUI("Viewport/error/Button").GetComponentInChildren<Text>().text = "设置";
                    var button = GetUI("Viewport/error/Button").GetComponent<Button>();
                    // Listeners are cleared before adding, so repeated errors do not stack
                    // handlers.
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() =>
                    {
                        AndroidHelper.OpenNetSetting();
                        // After sending the user to settings, the button goes back to the default
                        // refresh behaviour.
                        initcustomtips();
                    });
                }
                else
                {
                    initcustomtips();
                }
            }
                break;
        }

        return true;
    }

    private void initcustomtips()
    {
        // The default error state is a "刷新" button that hides the error view and re-requests the
        // list.
        GetUI("Viewport/error/errormsg").GetComponent<Text>().text = TipString.errors.GETSUBAPP_ERROR;
        GetUI("Viewport/error/Button").GetComponentInChildren<Text>().text = "刷新";
        var button = GetUI("Viewport/error/Button").GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            GetUI("Viewport/error").close();
            SendMsg(new MessageBase((ushort)MessageTypeID.REQUESTSUBAPPS));
        });
    }

    private void refresh()
    {
        // With no entries yet, pulling does nothing; recovery then goes through the error view's
        // button.
        if (cloudsubapps.Count == 0)
        {
            return;
        }

        // Example: content released at y −260 passes the −200 threshold and is pinned at −200
        // while refreshing.
        if (view.content.GetComponent<RectTransform>().localPosition.y < -200)
        {
            if (!refreshanim.GetCurrentAnimatorStateInfo(0).IsName("refresh"))
            {
                RectTransform content = this.view.content;

                var vec = content.GetComponent<RectTransform>().localPosition;

                Debug.Log("refresh");

                GetUI("refreshport").show();
                refreshanim.Play("refresh");
                content.GetComponent<RectTransform>().localPosition = new Vector3(vec.x, -200, vec.z);
                this.view.StopMovement();

                // The request is deferred by 0.01 s through SenseBehaviourHandler rather than sent
                // inside the drag callback.
                SenseBehaviourHandler.Instance.delaySec(0.01f, () =>
                {
                    SendMsg(new MessageBase((ushort) MessageTypeID.REQUESTSUBAPPS));
                });

                // A fallback end after 10 s. refreshfinish ignores it if ADDSUBAPP has already
                // stopped the animation.
                SenseBehaviourHandler.Instance.delaySec(10f, () =>
                {
                    refreshfinish();
                });
            }
        }
    }

    private void refreshfinish()
    {
        // Acts only while "refresh" is playing, so several calls end it at most once.
        if (refreshanim.GetCurrentAnimatorStateInfo(0).IsName("refresh"))
        {
            GetUI("refreshport").hide();
            refreshanim.Play("idle");
            RectTransform content = this.view.content;

            var vec = content.GetComponent<RectTransform>().localPosition;
            content.GetComponent<RectTransform>().localPosition = new Vector3(vec.x, 0, vec.z);
            this.view.movementType = ScrollRect.MovementType.Elastic;
        }
    }

    
    private void createSubApp(SubAppBean bean)
    {
        RectTransform content = this.view.content;
        GameObject sub = null;

        Debug.Log("cloudgrid.type = " + content.name);

        // Unity's == treats a destroyed GameObject as null, so a destroyed entry is
        // re-instantiated under the same appid.
        if (!cloudsubapps.ContainsKey(bean.appid) || cloudsubapps[bean.appid] == null)
        {
            sub = GameObject.Instantiate(Resources.Load("Prefabs/controllers/UI/subappui") as GameObject, content.transform);
            cloudsubapps[bean.appid] = sub;
            Debug.Log("Create SubAppUI" + bean.appid);
        }

        // Exactly one entry is left-aligned with a 56 inset; two or more are centred.
        if (cloudsubapps.Count == 1)
        {
            this.grid.padding.left = 56;
            this.grid.childAlignment = TextAnchor.UpperLeft;
        }
        else
        {
            this.grid.padding.left = 0;
            this.grid.childAlignment = TextAnchor.UpperCenter;
        }

        // Data is assigned on every call, so a repeated ADDSUBAPP updates an existing entry in
        // place.
        cloudsubapps[bean.appid].GetComponent<SubAppMsgUI>().data = bean;
    }

    public override int MessagePriority()
    {
        return base.MessagePriority();
    }
}
