/*
 * The app's bridge to its Android activity: system bars, splash view, settings pages, clipboard and
 * phone, and the WeChat SDK (whose answers come back by UnitySendMessage to
 * UserInfoController.receiveWXCode), called through the player's current activity.
 */
using UnityEngine;

public enum AndroidBarStates
{
    Visible,
    Hidden,
    TranslucentOverContent
}

public static class AndroidHelper
{
    static AndroidJavaObject Activity
    {
        get { return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"); }
    }

    public static void HideSplashView()
    {
        Activity.Call("HideSplashView");
    }

    public static void SwitchSystemStateBar(AndroidBarStates state)
    {
        Activity.Call("SwitchSystemStateBar", (int)state);
    }

    public static void SwitchSystemNavigationBar(AndroidBarStates state)
    {
        Activity.Call("SwitchSystemNavigationBar", (int)state);
    }

    public static void OpenNetSetting()
    {
        Activity.Call("OpenNetSetting");
    }

    public static void OpenAuthSetting()
    {
        Activity.Call("OpenAuthSetting");
    }

    public static void CopyText(string text)
    {
        Activity.Call("CopyText", text);
    }

    public static void CallPhone(string number)
    {
        Activity.Call("CallPhone", number);
    }

    public static void initWeChat(string appid)
    {
        Activity.Call("initWeChat", appid);
    }

    /// <summary>Answered with WXStateCode.INSTALL or NOT_INSTALL.</summary>
    public static void isInstallWeChat()
    {
        Activity.Call("isInstallWeChat");
    }

    /// <summary>Answered with an auth code, or with one of WXStateCode's error codes.</summary>
    public static void WeChatLogin()
    {
        Activity.Call("WeChatLogin");
    }
}
