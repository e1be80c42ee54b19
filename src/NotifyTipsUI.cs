/*
 * Shows a slide-in notice when message 15003 arrives. The TipsBean message goes into the label and
 * the panel opens. The button then either sends the bean's yesmsgs once or, if there are none, the
 * panel closes itself after two seconds. Opening runs as a coroutine that waits for any running
 * close to finish and then slides the panel to local y -240 over half a second. Closing slides it
 * back to the origin and calls base.close only after that.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NotifyTipsUI : ObdaZa.PanelUIBehaviour
{
    bool isopen = false;
    Coroutine coroutine = null;
    Coroutine autocloseCoroutine = null;
    Tween closeTween = null;
    void Awake()
    {
        msgids = new ushort[] { 15003, 15001 };
        RegisterSelf(this, msgids);
    }
    // Use this for initialization
    void Start()
    {

    }

    public override bool HandleMessage(ObdaZa.MessageBase msg)
    {
        var msgid=msg.msgID;
        switch (msgid)
        {
            case 15003:
                ObdaZa.ObjectMessage tipsMsg = msg as ObdaZa.ObjectMessage;
                var bean = tipsMsg.value as ObdaZa.TipsBean;

                var yesbutton = transform.Find("Button");

                transform.Find("Button/errormsg").GetComponent<Text>().text = bean.message;
                open();
                // Old listeners are removed before new ones are added, and the new listener
                // removes itself on click, so the yes messages are sent at most once per notice.
                yesbutton.GetComponent<Button>().onClick.RemoveAllListeners();
                if (bean.yesmsgs != null && bean.yesmsgs.Length > 0)
                {
                    yesbutton.GetComponent<Button>().onClick.AddListener(()=> {
                        yesbutton.GetComponent<Button>().onClick.RemoveAllListeners();

                        for (int i = 0; i < bean.yesmsgs.Length; i++)
                        {
                            SendMsg(bean.yesmsgs[i]);
                        }

                    });
                }
                else
                {
                    autocloseCoroutine = StartCoroutine(_autoclose());
                }
                break;
        }
        return true;
    }

    System.Collections.IEnumerator _autoclose()
    {
        yield return new WaitForSeconds(2f);
        close();
    }

    public override void open(bool turnblockedRaycast = true)
    {
        // Any pending auto-close is stopped first, so each new notice restarts the two-second
        // timer.
        if (autocloseCoroutine != null)
        {
            StopCoroutine(autocloseCoroutine);
            autocloseCoroutine = null;
        }
        // A new open starts only if none is already in progress and the panel is either closed or
        // still sliding closed; in the sliding case, _open waits until the close tween's
        // completion clears isopen.
        if (coroutine == null && (!isopen || (closeTween != null && closeTween.IsPlaying())))//防止子类调用base.open，从而反复启动协程
            coroutine=StartCoroutine(_open());
    }

    System.Collections.IEnumerator _open()
    {
        yield return new WaitWhile(() => { return isopen; });
        base.open();
        var moveTween = transform.DOLocalMove(new Vector3(0, -240f, 0f), 0.5f);
        yield return new WaitUntil(()=> { return !moveTween.IsPlaying(); });
        isopen = true;
        StopCoroutine(_open());
        coroutine = null;
    }

    public override void close(bool turnblockedRaycast = true)
    {
        // A close is ignored while the panel is closed or while a close slide is still playing.
        if (!isopen)
        {
            return;
        }
        if (closeTween != null)
        {
            if (closeTween.IsPlaying()) return;
        }
        closeTween = transform.DOLocalMove(new Vector3(0f, 0f, 0f), 0.5f).OnComplete(() => {
            isopen = false;
            base.close();
        });

    }
}
