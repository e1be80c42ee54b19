/*
 * Shows a two-button dialog for SSID.SHOWTIPS and fills the title, message and button labels from
 * a TipsBean. Each button is wired to broadcast the bean's yes or no messages. Opening fades the
 * panel in and slides the "div" child up 840 units with an OutExpo ease. Closing fades out and
 * slides it down 840, so the open and close moves cancel out. isopen, coroutine and closeTween
 * serialize these animations. 15001 is accepted and does nothing.
 */
using DG.Tweening;
using ObdaZa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogTipUI : PanelUIBehaviour
{
    private Button yesbutton = null;
    private Button nobutton = null;
    private Vector3 initlocalpostion;
    private bool isopen = false;
    private Coroutine coroutine = null;

    /// <summary>
    /// Held so close can ignore repeated calls while the slide-out plays.
    /// </summary>
    DG.Tweening.Tween closeTween = null;
    private void Awake()
    {
        msgids = new ushort[] { SSID.SHOWTIPS, 15001 };
        RegisterSelf(this, msgids);
    }
    private void Start()
    {
        yesbutton = GetUI("div/YesButton").GetComponent<Button>();
        nobutton = GetUI("div/NoButton").GetComponent<Button>();
       initlocalpostion = transform.Find("div").localPosition;
    }
    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case SSID.SHOWTIPS:
                {
                    // Starts closing any showing dialog first. The coroutine started by open waits
                    // for isopen to clear before animating in.
                    if (isopen)
                        close();
                    TipsBean bean = (msg as ObjectMessage).value as TipsBean;
                    // Clearing the listeners before adding new ones means each button sends only
                    // the current bean's messages, not those of earlier dialogs.
                    yesbutton.onClick.RemoveAllListeners();
                    nobutton.onClick.RemoveAllListeners();
                    // buttonNames needs at least two entries: [0] labels Yes and [1] labels No.
                    yesbutton.GetComponentInChildren<Text>().text = bean.buttonNames[0];
                    nobutton.GetComponentInChildren<Text>().text = bean.buttonNames[1];
                    yesbutton.onClick.AddListener(() =>
                    {
                        // A null array makes the button send nothing. Otherwise messages go out in
                        // array order, and the dialog itself stays open.
                        if (bean.yesmsgs != null)
                        {
                            for (int i = 0; i < bean.yesmsgs.Length; i++)
                            {
                                SendMsg(bean.yesmsgs[i]);
                            }
                        }
                    });
                    nobutton.onClick.AddListener(() =>
                    {
                        if (bean.nomsgs != null)
                        {
                            for (int i = 0; i < bean.nomsgs.Length; i++)
                            {
                                SendMsg(bean.nomsgs[i]);
                            }
                        }
                    });
                    GetUI("div/errortitle").GetComponent<Text>().text = bean.title;
                    GetUI("div/errormsg").GetComponent<Text>().text = bean.message;

                    open();
                }
                break;
            case 15001:
                {
                    break;
                }
        }
        return true;
    }

    public override void open(bool turnblockedRaycast = true)
    {
        if (coroutine == null)
        {
            coroutine = StartCoroutine(_open());
        }
    }

    IEnumerator _open()
    {
        // base.open is called before the wait, so it runs while a previous dialog may still be
        // sliding out.
        base.open(true);
        yield return new WaitWhile(() =>
        {
            return isopen;
        });
        DG.Tweening.DOTween.To(() => 0f, x => GetComponent<CanvasGroup>().alpha = x, 1f, 0.2f);
        // DOBlendableLocalMoveBy adds 840 to the current position. For example, a div at y -840
        // ends at 0, and close returns it to -840.
        DG.Tweening.Tween tween = transform.Find("div").DOBlendableLocalMoveBy(new Vector3(0, 840, 0), 0.4f).SetEase(DG.Tweening.Ease.OutExpo);
        yield return new WaitUntil(()=>
        {
            return !tween.IsPlaying();
        });
        // Set only after the slide ends, so close called during opening returns early.
        isopen = true;
        StopCoroutine(_open());
        coroutine = null;
    }
    public override void close(bool turnblockedRaycast = true)
    {
        if (!isopen)
            return;
        if (closeTween != null && closeTween.IsPlaying())
            return;
        // The fade and the slide both take 0.2 s. isopen is cleared and base.close runs only when
        // the slide completes.
        DG.Tweening.DOTween.To(() => 1f, x => GetComponent<CanvasGroup>().alpha = x, 0f, 0.2f);
        closeTween = transform.Find("div").DOBlendableLocalMoveBy(new Vector3(0, -840, 0), 0.2f).OnComplete(() =>
        {
            isopen = false;
            base.close();
        });



    }

    
}
