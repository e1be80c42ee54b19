/*
 * Shows web pages in a UniWebView overlay and republishes the view's callbacks as serializable
 * events that can be wired in the Inspector. LoadFromFile creates the view on first use, on a
 * GameObject named WebView that is found or created, then sizes, loads and shows it. Callbacks
 * carrying two values are flattened into one string joined by "@". destroy removes the component
 * and clears the field so the next load builds a new view, while DestroyWebView removes the whole
 * WebView object.
 */
using UnityEngine;

public class CallbackFromWebToUnity : MonoBehaviour
{
    #region UniWebView回调函数-事件声明
    public DalvoRia.IntEvent OnKeyCodeReceived = new DalvoRia.IntEvent();
    public DalvoRia.BoolEvent OnShouldClose = new DalvoRia.BoolEvent();
    public DalvoRia.StringEvent OnOreintationChanged = new DalvoRia.StringEvent();
    public DalvoRia.StringEvent OnPageStarted = new DalvoRia.StringEvent();
    public DalvoRia.StringEvent OnPageErrorReceived = new DalvoRia.StringEvent();
    public DalvoRia.StringEvent OnPageFinished = new DalvoRia.StringEvent();
    public DalvoRia.StringEvent OnReceived = new DalvoRia.StringEvent();

    /// <summary>
    /// Null until the first LoadFromFile, and null again after destroy.
    /// </summary>
    public UniWebView _webView;
    #endregion

    #region 创建、加载、设置

    //创建网页载体并加载网页
    public void LoadFromFile(string path,int type,int left,int top,
        int width = -1, int height= -1)
    {
        if (_webView == null)
        {
            _webView = CreateWebView();
        }
        // -1 means the full screen size in that direction. For example, LoadFromFile(path, t, 0,
        // 100) gives a rect at (0,100) sized Screen.width by Screen.height.
        if (width == -1 ) width = Screen.width;
        if (height == -1) height = Screen.height;

        _webView.Frame = new Rect(left, top, width, height); //定位载体

        // type is cast from int to UniWebViewTransitionEdge, so it must be one of that enum's
        // values.
        _webView.Load(path); //加载网页
        //加载方式
        _webView.Show(false, (UniWebViewTransitionEdge)type);  
    }

    #endregion

    #region 触发函数

    private void KeyCodeReceived(UniWebView webView, int keyCode)
    {
            OnKeyCodeReceived.Invoke(keyCode);
    }

    /// <summary>
    /// Returning true lets the web view close, and the event always reports true.
    /// </summary>
    private bool ShouldClose(UniWebView webView)
    {
        OnShouldClose.Invoke(true);
        return true;
    }

    private void OreintationChanged(UniWebView webView, ScreenOrientation orientation)
    {
        OnOreintationChanged.Invoke(orientation.ToString());
    }

    private void PageStarted(UniWebView webView, string url)
    {
        OnPageStarted.Invoke(url);
    }


    /// <summary>
    /// For example, error -1 with message timeout becomes "-1@timeout".
    /// </summary>
    private void PageErrorReceived(UniWebView webView, int errorCode, string errorMessage)
    {
        OnPageErrorReceived.Invoke(errorCode + "@" + errorMessage);
    }

    /// <summary>
    /// For example, status 200 gives "200@" followed by the URL.
    /// </summary>
    private void PageFinished(UniWebView webView, int statusCode, string url)
    {
        OnPageFinished.Invoke(statusCode + "@" + url);
    }

    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        OnReceived.Invoke(message.RawMessage);
    }

    #endregion

    #region WebView传值到Unity

    //web和unity进行通信声明
    private UniWebView CreateWebView()
    {
        Debug.Log("Create UniWebView!");

        // Sets the shared UniWebView logger to debug level each time a view is created.
        UniWebViewLogger.Instance.LogLevel = UniWebViewLogger.Level.Debug;

        // Reuses a scene object named WebView if one exists, so DestroyWebView can later find it
        // by the same name.
        GameObject webObject = GameObject.Find("WebView");
        if (webObject == null)
        {
            webObject = new GameObject("WebView");
        }
        var webView = webObject.AddComponent<UniWebView>();
        webView.SetBackButtonEnabled(false);
        webView.SetShowToolbar(false, false, true, false);
        webView.OnKeyCodeReceived += KeyCodeReceived;
        webView.OnPageStarted += PageStarted;
        webView.OnOreintationChanged += OreintationChanged;
        webView.OnPageErrorReceived += PageErrorReceived;
        webView.OnPageFinished += PageFinished;
        webView.OnShouldClose += ShouldClose;
        webView.OnMessageReceived += OnReceivedMessage;

        return webView;
    }

    #endregion

    #region 销毁
    //销毁载体
    public void destroy() {
        // Expects a view to exist. Pending Invoke calls and coroutines on the component are
        // stopped before it is destroyed, and only the component goes, leaving the WebView
        // GameObject for the next CreateWebView to find.
        _webView.Hide();
        _webView.CleanCache();

        _webView.CancelInvoke();
        _webView.StopAllCoroutines();

        Destroy(_webView);
        _webView = null;

    }

    public void DestroyWebView()
    {
        // Removes the whole WebView object by name, not only the component, and leaves _webView as
        // it is.
        Destroy(GameObject.Find("WebView"));

        Debug.Log("Destroy WebView!");
    }

    #endregion

}
