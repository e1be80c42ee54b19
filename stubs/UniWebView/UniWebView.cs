// Stand-in for the UniWebView plug-in (a native web view over the app): nothing is drawn. It records
// the URL it is asked to show (Url) and its history, fetches the page with UnityWebRequest and raises
// its page events: OnPageStarted at once, then, on the frame the transfer ends, OnPageFinished with the
// page's HTTP status, or OnPageErrorReceived with an HTTP error's status (-1 when no answer came) and the error. A page talks to the app by navigating to a "uniwebview://" URL,
// which raises OnMessageReceived with that message instead of loading a page. Compiled into the
// app's assembly, beside the plug-in's enums in src/UniWebView.cs.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class UniWebView : MonoBehaviour
{
	public delegate void PageStartedDelegate(UniWebView webView, string url);
	public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
	public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
	public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate bool ShouldCloseDelegate(UniWebView webView);
	public delegate void KeyCodeReceivedDelegate(UniWebView webView, int keyCode);
	public delegate void OreintationChangedDelegate(UniWebView webView, ScreenOrientation orientation);

	public event PageStartedDelegate OnPageStarted;
	public event PageFinishedDelegate OnPageFinished;
	public event PageErrorReceivedDelegate OnPageErrorReceived;
	public event MessageReceivedDelegate OnMessageReceived;
	public event ShouldCloseDelegate OnShouldClose;
	public event KeyCodeReceivedDelegate OnKeyCodeReceived;
	public event OreintationChangedDelegate OnOreintationChanged;

	/// <summary>The view's place on the screen; UpdateFrame takes it from ReferenceRectTransform.</summary>
	public Rect Frame { get; set; }
	public RectTransform ReferenceRectTransform { get; set; }
	/// <summary>The URL of the page shown or loading (null before the first Load).</summary>
	public string Url { get; private set; }
	public bool Visible { get; private set; }

	readonly List<string> history = new List<string>();
	UnityWebRequest loading;

	public bool CanGoBack { get { return history.Count > 1; } }

	public void Load(string url)
	{
		if (url.StartsWith("uniwebview://", StringComparison.OrdinalIgnoreCase)) {
			if (OnMessageReceived != null)
				OnMessageReceived(this, new UniWebViewMessage(url));
			return;
		}
		history.Add(url);
		Open(url);
	}

	void Open(string url)
	{
		Url = url;
		Stop();
		loading = UnityWebRequest.Get(url);
		loading.SendWebRequest();
		if (OnPageStarted != null)
			OnPageStarted(this, url);
	}

	void Update()
	{
		if (loading == null || !loading.isDone)
			return;
		var request = loading;
		loading = null;
		if (string.IsNullOrEmpty(request.error)) {
			if (OnPageFinished != null)
				OnPageFinished(this, (int)request.responseCode, request.url);
		} else if (OnPageErrorReceived != null) {
			OnPageErrorReceived(this, request.isNetworkError ? -1 : (int)request.responseCode, request.error);
		}
		request.Dispose();
	}

	public void Stop()
	{
		if (loading != null)
			loading.Dispose();
		loading = null;
	}

	public void GoBack()
	{
		if (!CanGoBack)
			return;
		history.RemoveAt(history.Count - 1);
		Open(history[history.Count - 1]);
	}

	public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
	{
		Visible = true;
		if (completionHandler != null)
			completionHandler();
		return true;
	}

	public bool Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
	{
		Visible = false;
		if (completionHandler != null)
			completionHandler();
		return true;
	}

	public void UpdateFrame()
	{
		if (ReferenceRectTransform != null)
			Frame = ReferenceRectTransform.rect;
	}

	/// <summary>The device has no back key here.</summary>
	public void SetBackButtonEnabled(bool enabled) { }

	/// <summary>No page cache is kept: every Load fetches the page.</summary>
	public void CleanCache() { }

	public void SetImmersiveModeEnabled(bool enabled) { }

	public void SetShowToolbar(bool show, bool animated = false, bool onlyForCurrent = false, bool adjustInset = false) { }

	void OnDestroy()
	{
		Stop();
	}
}

/// <summary>A message a page sends by navigating to "scheme://path?key=value&amp;...".</summary>
public struct UniWebViewMessage
{
	public string RawMessage { get; private set; }
	public string Path { get; private set; }

	public UniWebViewMessage(string rawMessage) : this()
	{
		RawMessage = rawMessage;
		string rest = rawMessage.Substring(rawMessage.IndexOf("://", StringComparison.Ordinal) + 3);
		int query = rest.IndexOf('?');
		Path = Uri.UnescapeDataString(query < 0 ? rest : rest.Substring(0, query)).TrimEnd('/');
	}
}

/// <summary>The plug-in's log level switch.</summary>
public class UniWebViewLogger
{
	public enum Level { Verbose = 0, Debug = 10, Info = 20, Critical = 80, Off = 99 }

	public static readonly UniWebViewLogger Instance = new UniWebViewLogger();
	public Level LogLevel { get; set; } = Level.Critical;
}
