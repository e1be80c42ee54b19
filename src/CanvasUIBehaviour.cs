/*
 * Picks the CanvasScaler's width/height match when message 15027 arrives: matchWidth in
 * LandscapeLeft or LandscapeRight, matchHeight in any other orientation. RequireComponent keeps
 * the scaler present for GetComponent.
 */
using ObdaZa;
using SimpleSQL;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
[RequireComponent(typeof(CanvasScaler))]
public class CanvasUIBehaviour : UIControllerBase
{
    /// <summary>
    /// Both values go straight into matchWidthOrHeight, where 0 weights width and 1 weights height.
    /// matchHeight applies outside landscape and defaults to 0.
    /// </summary>
    public float matchHeight;
    public float matchWidth = 1f;
    private void Awake()
    {
        msgids = new ushort[] { 15027 };
        RegisterSelf(this, msgids);
    }

    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case 15027:
                {
                    if (UnityEngine.Screen.orientation == ScreenOrientation.LandscapeLeft || UnityEngine.Screen.orientation == ScreenOrientation.LandscapeRight|| Screen.orientation == ScreenOrientation.LandscapeRight)
                    {
                        GetComponent<CanvasScaler>().matchWidthOrHeight = matchWidth;
                    }
                    else
                    {
                        GetComponent<CanvasScaler>().matchWidthOrHeight = matchHeight;
                    }
                }
                break;
            default:
                break;
        }
        return true;
    }
}
