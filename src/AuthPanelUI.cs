/*
 * Opens this panel when message 15082 arrives. Its settings button calls
 * AndroidHelper.OpenAuthSetting and then broadcasts message 27010.
 */
using ObdaZa;
using SimpleSQL;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class AuthPanelUI : PanelUIBehaviour
{
    private void Awake()
    {
        msgids = new ushort[] { 15082 };
        // Subscribes to 15082 only. HandleMessage opens the panel for that ID, ignores all others,
        // and returns true either way.
        RegisterSelf(this, msgids);
    }
    private void Start()
    {
        GetUI("buttom/SettingButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            AndroidHelper.OpenAuthSetting();
            SendMsg(new MessageBase(27010));
        });
    }
    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case 15082:
                {
                    open();
                }
                break;
            default:
                break;
        }
        return true;
    }
}
