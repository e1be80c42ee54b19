/*
 * The app's bridge to its Android activity: system bars, splash view and settings pages, called
 * through the player's current activity.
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
}
