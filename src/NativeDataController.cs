/*
 * Turns network state codes passed in as strings into network messages: 0 is unreachable, 1 and 3
 * are Wi-Fi, 2 is mobile data.
 */
using ObdaZa;
using UnityEngine;

public class NativeDataController : DataControllerBase {

    // Use this for initialization
    void Awake ()
    {
        name = "NativeDataController";
        ConvertInstance();
    }


    public void receiveNativeNetWorkState(string state)
    {
        // Non-numeric input throws; numbers outside 0 to 3 send nothing.
        int networkState = int.Parse(state);
        switch (networkState)
        {
            case 0:
                SendMsg(new MessageBase(ToolMessageHelper.NET_UNREACHABLE));
                break;
            case 1:
                SendMsg(new MessageBase(ToolMessageHelper.NET_REACHABLE_WIFI));
                break;
            case 2:
                SendMsg(new MessageBase(ToolMessageHelper.NET_REACHABLE_WWAN));
                break;
            case 3:
                SendMsg(new MessageBase(ToolMessageHelper.NET_REACHABLE_WIFI));
                break;
        }
        
    }



}
