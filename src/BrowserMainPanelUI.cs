/*
 * Drives the browser screen's title bar and bottom tab toggles. Start first shrinks the title on
 * screens other than iPhone X and gives the freed space to the scroll view. It then caches the
 * toggles and calls init, which wires the tab, cancel and back controls to send state-change and
 * webview messages. HandleMessage answers the deleting and local state orders by switching the
 * cancel button and title. It answers the webview back-finish event by swapping the Back button
 * with the title text.
 */
using ObdaZa;
using UnityEngine;
using UnityEngine.UI;

public class BrowserMainPanelUI : UIControllerBase
{
    private Toggle cloudbutton; 
    /// <summary>
    /// Assigned only in init, and only when the stored user type is not 1, so it stays null for
    /// type-1 users.
    /// </summary>
    private Toggle shopbutton; 
    private Toggle settingbutton; 
    private void Awake()
    {
        msgids = new ushort[] { (ushort)UIMsgID.SubAppMsg_Changeto_DeletingState_Order, (ushort)UIMsgID.SubAppMsg_Changeto_LocalState_Order, UIEvent.EVENT_WEBVIEW_BACKFINISH };
        RegisterSelf(this, msgids);
    }
    private void Start()
    {
        var bottompanel = GetUI("bottomPanel");
        var title = GetUI("titlePanel");
        Debug.LogError(Screen.currentResolution.width + "x"+Screen.currentResolution.height);
        // Outside iPhone X the title is set 230 units tall and the bottom panel is moved to y =
        // -100. The scroll view grows 200 units taller, e.g. a sizeDelta of (0, 1500) becomes (0,
        // 1700).
        if (!Config.ISIPHONEX)
        {
            title.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 230);
            bottompanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-100);
            // sizeDelta returns a Vector2 struct copy, so the new value has to be assigned back as
            // a whole.
            var size = transform.Find("Scroll View").GetComponent<RectTransform>().sizeDelta;
            transform.Find("Scroll View").GetComponent<RectTransform>().sizeDelta = new Vector2(size.x,size.y+200);
        }
        cloudbutton = bottompanel.transform.Find("CloudButton").GetComponent<Toggle>();
        settingbutton = bottompanel.transform.Find("SettingButton").GetComponent<Toggle>();
        // init must run after settingbutton is cached, because it adds a listener to that toggle.
        init();
    }

    void init()
    {
        // Held in a local so the shop toggle's handler can reuse it to open the webview at
        // ExtConfig.WEBVIEWURL.
        System.Action OnShopToggleOn = null;
        // When ISTEST is 1, message 15078 is sent, which CustomSubAppPanelUI answers by opening
        // its panel.
        if(ExtConfig.ISTEST==1)
        {
            SendMsg(new MessageBase(15078));
        }
        OnShopToggleOn = () =>
        {
            SendMsg(new StringMessage(UIEvent.EVENT_WEBVIEW_OPEN, ExtConfig.WEBVIEWURL));
        };
        // Reads the "userbean" entry and casts it to UserInfoBean. The shop tab is activated and
        // wired only when that bean's type is not 1.
        DataBase userData = new DataBase("userbean");
        if((userData.Value as UserInfoBean).type!=1)
        {
            var bottompanel = GetUI("bottomPanel");
            bottompanel.transform.Find("ShopButton").gameObject.SetActive(true);
            shopbutton = bottompanel.transform.Find("ShopButton").GetComponent<Toggle>();
            shopbutton.onValueChanged.AddListener((bool ison) =>
            {
                // Switching the shop on opens the webview, sends the local-state order and sets
                // the title. Switching it off sends EVENT_WEBVIEW_CLOSE.
                if(ison)
                {
                    OnShopToggleOn();
                    SendMsg(new MessageBase((ushort)UIMsgID.SubAppMsg_Changeto_LocalState_Order));
                    GetUI("titlePanel").transform.Find("text").GetComponent<Text>().text = "发现";
                }
                else
                {
                    SendMsg(new MessageBase(UIEvent.EVENT_WEBVIEW_CLOSE));
                }
            });
        }
        // Reacts only to being switched on. Switching it off sends nothing, unlike the shop
        // toggle.
        settingbutton.onValueChanged.AddListener((bool ison) =>
        {
            if (ison)
            {
                SendMsg(new MessageBase((ushort)UIMsgID.SubAppMsg_Changeto_LocalState_Order));
                GetUI("titlePanel").transform.Find("text").GetComponent<Text>().text = "我的账号";
            }
        });
        // The cancel button leaves the deleting state by sending the local-state order. This panel
        // also receives that order and hides the button.
        GetUI("titlePanel").transform.Find("cancle").GetComponent<Button>().onClick.AddListener(() =>
        {
            SendMsg(new MessageBase((ushort)UIMsgID.SubAppMsg_Changeto_LocalState_Order));
        });
        GetUI("titlePanel/Back").GetComponent<Button>().onClick.AddListener(() =>
        {
            SendMsg(new MessageBase(UIEvent.EVENT_WEBVIEW_BACK));
        });
    }

    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            // The deleting state shows the cancel button and the local state hides it. Each case
            // also rewrites the title text.
            case (ushort)UIMsgID.SubAppMsg_Changeto_DeletingState_Order:
                {
                    GetUI("titlePanel").transform.Find("cancle").GetComponent<CustomUIBehaviour>().show();
                    GetUI("titlePanel").transform.Find("text").GetComponent<Text>().text = "删除";
                    break;
                }
            case (ushort)UIMsgID.SubAppMsg_Changeto_LocalState_Order:
                {
                    GetUI("titlePanel").transform.Find("cancle").GetComponent<CustomUIBehaviour>().hide();
                    GetUI("titlePanel").transform.Find("text").GetComponent<Text>().text = "我的书架";
                    break;
                }
            case UIEvent.EVENT_WEBVIEW_BACKFINISH:
                {
                    // Assumes the message is an IntegerMessage. A value of 1 shows Back and hides
                    // the title text, 0 does the reverse, and any other value changes nothing.
                    IntegerMessage backMsg = msg as IntegerMessage;
                    if (backMsg.value == 1)
                    {
                        GetUI("titlePanel/Back").show();
                        GetUI("titlePanel/text").hide();
                        Debug.Log("Back 显示++++++++++++");
                    }
                    else if (backMsg.value == 0)
                    {
                        GetUI("titlePanel/Back").hide();
                        GetUI("titlePanel/text").show();
                        Debug.Log("Back 消失++++++++++++");
                    }
                    break;
                }
        }
        // Returns true for every message, including IDs with no case.
        return true;
    }
    private void Update()
    {
    }
}
