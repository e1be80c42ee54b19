/*
 * The app's bridge to iOS: the status bar and the network settings page, through the native plug-in.
 */
using System.Runtime.InteropServices;

public static class IOSHelper
{
    [DllImport("__Internal")]
    static extern void _ShowStatusBar(bool show);

    [DllImport("__Internal")]
    static extern void _OpenNetSetting();

    public static void ShowStatusBar(bool show)
    {
        _ShowStatusBar(show);
    }

    public static void OpenNetSetting()
    {
        _OpenNetSetting();
    }
}
