/*
 * Shows a loading spinner. SSID.ENTER_APP_NEW opens the panel and spins the Image child endlessly,
 * 180 degrees clockwise per second. SSID.LOADSUB_APP_FINISH closes the panel and kills the spin.
 */
using DG.Tweening;
using ObdaZa;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : PanelUIBehaviour
{
    DG.Tweening.Tweener _loading;
    private void Awake()
    {
        msgids = new ushort[] { SSID.ENTER_APP_NEW, SSID.LOADSUB_APP_FINISH, 15087 };
        RegisterSelf(this, msgids);
    }
    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case SSID.ENTER_APP_NEW:
                open();
                // Kills any earlier spin so repeated enter messages don't stack rotations on the
                // same Image.
                if (_loading != null) _loading.Kill();
                _loading = transform.Find("Image").DOBlendableRotateBy(new Vector3(0, 0, -180f), 1f, RotateMode.Fast).SetLoops(-1).Play();
                break;
            case SSID.LOADSUB_APP_FINISH:
                close();
                _loading.Kill();
                break;
            case 15087:
                break;
        }
        return true;
    }
}
