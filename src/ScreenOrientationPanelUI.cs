/*
 * Shows a looping rotate-the-device hint when a scene asks for a screen orientation that differs
 * from the current one. HandleMessage opens the panel, picks a rotation and a text suffix for the
 * target orientation and starts the animation. Update then checks Screen.orientation every frame
 * while isopen is set and closes the panel once it matches the target. close stops the animation
 * and restores the text and the image transform.
 */
using DG.Tweening;
using ObdaZa;
using UnityEngine;
using UnityEngine.UI;

public class ScreenOrientationPanelUI : PanelUIBehaviour
{
    RawImage rawimage;
    ScreenOrientation curOrientation;
    Image image;
    Text text;
    string tipstr = "";
    void Awake()
    {
        msgids = new ushort[] { (ushort)UIMsgID.ScreenOrientation_Change_Order };
        RegisterSelf(this, msgids);
        image = GetComponent<Image>();
        rawimage = transform.Find("RawImage").GetComponent<RawImage>();
        text = transform.Find("Text").GetComponent<Text>();
        tipstr = text.text;
    }
    public override bool HandleMessage(MessageBase msg)
    {
        var msgid = msg.msgID;
        switch (msgid)
        {
            case (ushort)UIMsgID.ScreenOrientation_Change_Order:
                // Restoring the saved text before appending means a second order while the panel
                // is open shows one suffix, not two.
                text.text = tipstr;
                var sceneMsg = msg as ObjectMessage;
                curOrientation = (sceneMsg.value as SceneBean).screenOrientation;
                if (curOrientation == Screen.orientation)
                {
                    return true;
                }

                open();
                Vector3 rot = Vector3.zero;
                string tip = "";
                // Orientations other than these three leave rot at zero and tip empty, so the
                // image only fades in and out.
                switch (curOrientation)
                {
                    case ScreenOrientation.LandscapeLeft:
                        rot = new Vector3(0, 0, 90);
                        tip = " 切换横屏";
                        break;
                    case ScreenOrientation.LandscapeRight:
                        rawimage.transform.localEulerAngles = new Vector3(0, 0, 40);
                        rot = new Vector3(0, 0, -90);
                        rawimage.transform.localScale = new Vector3(1, -1, 1);
                        tip = " 切换横屏";
                        break;
                    case ScreenOrientation.Portrait:
                        rawimage.transform.localEulerAngles = new Vector3(0, 0, 40);
                        rot = new Vector3(0, 0, 90);
                        tip = " 切换竖屏";
                        break;

                }

                if (anim != null) anim.Kill(false);
                // The sequence fades the image in over 0.5 s, rotates it by rot over 1.5 s and
                // fades it out over 0.5 s. SetLoops(-1) repeats this until close kills it.
                anim = DOTween.Sequence()
                           .Append(rawimage.DOFade(1, 0.5f))
                           .Append(rawimage.transform.DOBlendableLocalRotateBy(rot, 1.5f).SetEase(Ease.InOutExpo))
                           .Append(rawimage.DOFade(0, 0.5f))
                           .SetLoops(-1);


                isopen = true;
                tipstr = text.text;
                text.text += tip;
                break;
        }

        return true;
    }
    bool isopen = false;
    Sequence anim = null;
    private void Update()
    {
        if (!isopen)
        {
            return;
        }
        if (Screen.orientation == curOrientation)
        {
            close();
        }
    }
    public override void close(bool turnblockedRaycast = true)
    {
        isopen = false;
        anim.Kill(false);
        text.text = tipstr;
        rawimage.transform.localScale = Vector3.one;
        // The image goes back to scale one at 130 degrees, which undoes the mirrored scale and the
        // 40-degree start set for LandscapeRight and Portrait.
        rawimage.transform.localEulerAngles = new Vector3(0, 0, 130);
        base.close(turnblockedRaycast);
    }

}
