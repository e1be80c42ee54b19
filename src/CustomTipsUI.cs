/*
 * Shows an animated tip for SSID.SHOW_HIT and hides it for 15006, acting only when the TipsBean's
 * id equals this instance's id. Opening runs a coroutine that waits for any showing tip to finish
 * closing, then rises 60 units into place while fading in. Closing rises another 60 while fading
 * out, then drops back to rest. isopen, coroutine and closeSequence keep opens and closes from
 * overlapping.
 */
using DG.Tweening;
using ObdaZa;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CustomTipsUI : PanelUIBehaviour
{
    private DG.Tweening.Sequence closeSequence;
    public int id;
    public Text title;
    public Text message;
    public GameObject animctrl;
    private void Awake()
    {
        msgids = new ushort[] { SSID.SHOW_HIT, 15006 };
        RegisterSelf(this, msgids);
    }
    private void Start()
    {
    }
    Vector3 initlocalposition;
    private bool isopen = false;
    private Coroutine coroutine = null;
    public override bool HandleMessage(MessageBase msg)
    {
        // Both handled messages must carry an ObjectMessage with a TipsBean. The id check runs
        // before the switch, so 15006 also closes only the matching instance.
        TipsBean bean = (msg as ObjectMessage).value as TipsBean;
        if (bean.id != id)
            return true;
        switch (msg.msgID)
        {
            case SSID.SHOW_HIT:
                {
                    // The new text is written at once, so a tip that is still fading out shows it.
                    // _open then waits on isopen until that close completes.
                    close();
                    if (message)
                        message.text = bean.message;
                    if (title)
                        title.text = bean.title;
                    open();
                    break;
                }
            case 15006:
                {
                    close();
                }
                break;
        }
        return true;
    }

    public override void open(bool turnblockedRaycast = true)
    {
        // A call made while an open coroutine is pending is dropped.
        if(coroutine == null)
        {
            coroutine = StartCoroutine(_open());
        }
    }

    IEnumerator _open()
    {
        yield return new WaitWhile(()=>
        {
            return isopen;
        });
        base.open(true);
        DG.Tweening.Tween tween = DG.Tweening.DOTween.To(() => animctrl.transform.localPosition - new Vector3(0f, 60f, 0f), x => animctrl.transform.localPosition = x, animctrl.transform.localPosition, 0.3f);
        DG.Tweening.DOTween.To(() => 0f, x => animctrl.GetComponent<CanvasGroup>().alpha = x, 1f, 0.3f);
        yield return new WaitUntil(()=>
        {
            return !tween.IsPlaying();
        });
        // isopen turns true only after the rise finishes, so close called mid-open returns early.
        isopen = true;
        StopCoroutine(_open());
        coroutine = null;
    }
    public override void close(bool turnblockedRaycast = true)
    {
        if (!isopen)
            return;
        // Repeated close calls are ignored while the fade-out sequence plays.
        if (closeSequence != null && closeSequence.IsPlaying())
            return;
        closeSequence = DG.Tweening.DOTween.Sequence();
        closeSequence.Append(
            DG.Tweening.DOTween.To(() => animctrl.transform.localPosition, x => animctrl.transform.localPosition = x, animctrl.transform.localPosition + new Vector3(0, 60, 0), 0.5f)
            ).Insert(0f, DG.Tweening.DOTween.To(() => 1f, x => animctrl.GetComponent<CanvasGroup>().alpha = x, 0f, 0.5f)).OnComplete(() =>
            {
                base.close(true);

                // Worked example with a rest y of 0: open tweens from -60 to 0 and close from 0 to
                // 60, then this line returns the content to 0 for the next open.
                animctrl.transform.localPosition = animctrl.transform.localPosition - new Vector3(0f, 60f, 0f);
                this.isopen = false;
            });
    }
}
