/*
 * Opens on message 15074 and closes on 15075. Every other message is ignored, and HandleMessage
 * returns true in all cases.
 */
using ObdaZa;
using SimpleSQL;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class HelpPanelUI : PanelUIBehaviour
{
    private void Awake()
    {
        msgids = new ushort[] { 15074, 15075 };
        RegisterSelf(this, msgids);
    }
    private void Start()
    {

    }
    private void Update()
    {

    }
    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case 15074:
                {
                    open();
                    break;
                }
            case 15075:
                {
                    close();
                    break;
                }
        }
        return true;
    }
}
