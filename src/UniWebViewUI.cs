/*
 * Hosts one UniWebView inside this panel's RectTransform, driven by three UI messages: open loads
 * a URL, close tears the view down, and back steps through history. The view component is created
 * lazily on the first open. The isloading flag is set when a page starts and cleared when it
 * finishes or fails, and it blocks a second Load while a page is in flight. After each finished
 * page a coroutine checks history, resizes the view to match and reports the result through
 * EVENT_WEBVIEW_BACKFINISH. On a load error the view is hidden and an overlay shows a retry button
 * that reloads the last URL.
 */
using System.Collections;
using ObdaZa;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 网页加载UI消息*
/// </summary>
public class UniWebViewUI : UIControllerBase
{
    private UniWebView webview = null;
    private bool isloading = false;
    private string curUrl;
    private float _height = 0;
    void Awake()
    {
        msgids = new ushort[] {UIEvent.EVENT_WEBVIEW_OPEN,UIEvent.EVENT_WEBVIEW_CLOSE,
        UIEvent.EVENT_WEBVIEW_BACK};
        RegisterSelf(this, msgids);
    }

    void Start()
    {
        // Retry clears the cache and reloads curUrl, so it relies on an earlier openUrl having
        // created the view and stored a URL.
        GetUI("error/Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            webview.CleanCache();
            openUrl(curUrl);
        });
    }

    private void init()
    {
        webview = gameObject.AddComponent<UniWebView>();
        webview.ReferenceRectTransform = GetComponent<RectTransform>();
        // The panel height is captured once here, and _CanGoBack always sizes from this stored
        // value rather than the current rect, so repeated resizes do not add up.
        _height = webview.ReferenceRectTransform.rect.height;
        webview.SetImmersiveModeEnabled(false);
        webview.OnMessageReceived += OnReceivedMessage;
        webview.SetBackButtonEnabled(true);
        // Returning false keeps the view open when the platform asks to close it; closing goes
        // through closeWebView instead.
        webview.OnShouldClose += Webview_OnShouldClose;
        webview.OnPageStarted += Webview_OnPageStarted;
        webview.OnPageFinished += Webview_OnPageFinished;
        webview.OnPageErrorReceived += Webview_OnPageErrorReceived;
    }

    private void Webview_OnPageFinished(UniWebView webView, int statusCode, string url)
    {
        webview.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
        isloading = false;
        StartCoroutine(_CanGoBack());
    }

    private IEnumerator _CanGoBack()
    {
        // The history check runs one frame after the finish callback.
        yield return null;
        if (webview.CanGoBack)
        {
            // With history, the view extends 150 units below the bottom edge and grows by 150. For
            // example, a 1000-high panel becomes 1150 high starting at -150. The value 1 is then
            // reported.
            webview.ReferenceRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom,
                -150, _height + 150);
            SendMsg(new IntegerMessage(UIEvent.EVENT_WEBVIEW_BACKFINISH, 1));
        }
        else
        {
            // Without history, the view sits flush with the bottom at the stored height, and 0 is
            // reported.
            webview.ReferenceRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, _height);
            SendMsg(new IntegerMessage(UIEvent.EVENT_WEBVIEW_BACKFINISH, 0));
        }
    }

    private void Webview_OnPageStarted(UniWebView webView, string url)
    {
        isloading = true;
    }

    private bool Webview_OnShouldClose(UniWebView webView)
    {
        return false;
    }

    private void Webview_OnPageErrorReceived(UniWebView webView, int errcode, string errormsg)
    {
        isloading = false;
        Debug.Log("WebView errorcode=" + errcode + "  errormsg =" + errormsg);
        // Clearing isloading here lets the retry button's openUrl call load again.
        webview.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
        webview.Stop();
        GetUI("error").show();
    }

    void Update()
    {
        if (webview != null)
        {
            // Called every frame while a view exists, so the native view follows
            // ReferenceRectTransform.
            webview.UpdateFrame();
        }
    }

    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case UIEvent.EVENT_WEBVIEW_OPEN:
                var url = (msg as StringMessage).value;
                openUrl(url);
                break;
            case UIEvent.EVENT_WEBVIEW_CLOSE:
                closeWebView();
                break;
            case UIEvent.EVENT_WEBVIEW_BACK:
                webview.GoBack();
                break;
        }
        return true;
    }

    private void openUrl(string url)
    {
        curUrl = url;
        Debug.Log("UniWebView url = " + url);
        GetUI("error").hide();
        if (webview == null)
        {
            init();
        }
        // While a page is loading, a new URL only replaces curUrl and is not loaded, but the back
        // button is still re-enabled.
        if (!isloading)
        {
            webview.Load(url);
        }
        webview.SetBackButtonEnabled(true);
    }
    private void closeWebView()
    {
        isloading = false;
        webview.SetBackButtonEnabled(false);
        GetUI("error").hide();
        webview.Stop();
        // Once destroyed, the field compares equal to null under Unity's object equality, so the
        // next openUrl builds a fresh view through init. Reporting 0 afterwards tells listeners no
        // back step remains.
        Destroy(webview);
        SendMsg(new IntegerMessage(UIEvent.EVENT_WEBVIEW_BACKFINISH, 0));
    }

    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {

        // A page can close the panel by sending a UniWebView message whose path is close.
        if (message.Path == "close")
        {
            closeWebView();
        }

    }

}
