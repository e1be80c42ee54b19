// The system functions: the device's network state reaching the data controllers, the
// network settings, quit and pause, through the boot scene's controllers and the device's stand-in.
using System.Collections.Generic;
using ObdaZa;
using UnityEngine;
using Xunit;

public class SystemTests
{
	[Fact]
	public void TheDevicesNetworkStatesReachTheDataControllersAndWiFiRefreshesTheWeChatUser()
	{
		Net.EnsureServer();
		TestApp.Start();
		Player.Click("MainLayer/Panel/WXLoginButton");
		Player.Settle();
		// Listens for three message ids on DataManager and one on UserInfoManager.
		var data = Net.Listen<DataManager>(18087, 18077, 18078);
		var user = Net.Listen<UserInfoManager>(24003);
		foreach (var state in new[] { 0, 1, 2, 3 })
		{
			DeviceNetwork.Change(state);
			Player.Settle();
		}
		// States 1 and 3 send the same message. The order shows that each change is delivered in
		// turn after Settle.
		Assert.Equal(new ushort[] { 18087, 18077, 18078, 18077 }, data.got.ConvertAll(m => m.msgID));
		// Three of the four changes refresh the user.
		Assert.Equal(3, user.Count(24003));
		// The last state leaves the app reporting LAN reachability.
		Assert.Equal(NetworkReachability.ReachableViaLocalAreaNetwork, Application.internetReachability);
	}

	[Fact]
	public void TheNetworkSettingsOpenAndPauseStopsTimeAndQuitEndsTheApp()
	{
		var device = new List<string>();
		// The handler is registered before start and removed in finally, so later tests do not see
		// it even when an assert fails.
		AndroidDevice.Handlers["OpenNetSetting"] = args => { device.Add("OpenNetSetting"); return null; };
		try
		{
			TestApp.Start();
			MessageCenter.Instance.SendMsg(new MessageBase(msgIDDefine.ApplicationNetSettings));
			Assert.Equal(new[] { "OpenNetSetting" }, device);

			MessageCenter.Instance.SendMsg(new MessageBase(msgIDDefine.ApplicationStopMsg));
			// After the stop message, running for 0.1 leaves deltaTime at 0, and quit is requested
			// only by the exit message.
			Player.Run(0.1);
			Assert.Equal(0f, Time.deltaTime);
			Assert.False(Engine.QuitRequested);
			MessageCenter.Instance.SendMsg(new MessageBase(msgIDDefine.ApplicationExitMsg));
			Assert.True(Engine.QuitRequested);
		}
		finally
		{
			AndroidDevice.Handlers.Remove("OpenNetSetting");
		}
	}
}
