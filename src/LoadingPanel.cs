using DG.Tweening;
using ObdaZa;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : PanelUIBehaviour
{
    DG.Tweening.Tweener _loading;
    private void Awake()
    {
        msgids = new ushort[] { 15088, 15089, 15087 };
        RegisterSelf(this, msgids);
    }
    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case 15088:
                open();
                if (_loading != null) _loading.Kill();
                _loading = transform.Find("Image").DOBlendableRotateBy(new Vector3(0, 0, -180f), 1f, RotateMode.Fast).SetLoops(-1).Play();
                break;
            case 15089:
                close();
                _loading.Kill();
                break;
            case 15087:
                break;
        }
        return true;
    }
}
