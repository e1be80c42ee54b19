// Stand-in for the device's network connection (not a Unity type): a change sets Application's
// reachability and reaches the app as the device's network receiver tells it, by UnitySendMessage to
// NativeDataController.receiveNativeNetWorkState with the state: "0" none, "1" Wi-Fi, "2" mobile
// data, "3" another local network (wired).
namespace UnityEngine
{
	public static class DeviceNetwork
	{
		public static void Change(int state)
		{
			Application.Reachability = state == 0 ? NetworkReachability.NotReachable
				: state == 2 ? NetworkReachability.ReachableViaCarrierDataNetwork
				: NetworkReachability.ReachableViaLocalAreaNetwork;
			AndroidDevice.UnitySendMessage("NativeDataController", "receiveNativeNetWorkState", state.ToString());
		}
	}
}
