/*
 * The sub-apps' kinds and the ids of their two state machines: a SubAppBean's type (AppBeanType,
 * as SubAppDataController sets it), the tags the states look for (renderType), the detail panel's
 * states and transitions (SubAppPanelCtrl) and the list item's (SubAppMsgUI). In both machines a
 * transition's id is the id of the state it leads to, so each pair of names below holds one value.
 */
namespace ObdaZa
{
	/// <summary>
	/// SubAppBean.type: 1 listed from the server, 2 installed (its config loaded), 3 downloading
	/// (queued by ADDSUBAPPPENDING), 4 download paused or left off, 6 downloaded and unpacking,
	/// 7 its download failed (ErrorManager); nothing in the code sets update.
	/// </summary>
	public enum AppBeanType : ushort
	{
		cloud = 1,
		loacl = 2,
		downloading = 3,
		pendingdown = 4,
		update = 5,
		decompress = 6,
		error = 7
	}

	/// <summary>
	/// What the states look for in the tags: a bean's tags hold its type (the first five), a
	/// packet config's tags its packet state (PacketDataController, PacketResHotfixCtrl): 301 files
	/// downloaded, 302 the app is too old for it, 306 an install begun.
	/// </summary>
	public enum renderType : ushort
	{
		cloud = AppBeanType.cloud,
		localapp = AppBeanType.loacl,
		downloading = AppBeanType.downloading,
		pendingdown = AppBeanType.pendingdown,
		decompress = AppBeanType.decompress,
		connectfailed = 301,
		packupadte = 302,
		outsitepacket = 306
	}

	/// <summary>
	/// The detail panel's transitions. pendingdown and pendingDown are one transition; decompress
	/// leads to the unpacking (zip) state.
	/// </summary>
	public enum SubAppPanelTranID : ushort
	{
		init = 1,
		open = 2,
		local = 3,
		cloud = 4,
		close = 5,
		update = 6,
		download = 7,
		pendingDown = 8,
		pendingdown = pendingDown,
		loading = 9,
		zip = 10,
		decompress = zip,
		error = 11
	}

	public enum SubAppPanelStateID : ushort
	{
		initState = SubAppPanelTranID.init,
		openState = SubAppPanelTranID.open,
		localState = SubAppPanelTranID.local,
		cloudState = SubAppPanelTranID.cloud,
		closeState = SubAppPanelTranID.close,
		updateState = SubAppPanelTranID.update,
		downloadState = SubAppPanelTranID.download,
		pendingDownState = SubAppPanelTranID.pendingDown,
		loadingState = SubAppPanelTranID.loading,
		zipState = SubAppPanelTranID.zip,
		errorState = SubAppPanelTranID.error
	}

	/// <summary>The ids the panel states in ActionInvokeStates.cs set.</summary>
	public enum SubAppPanelState : ushort
	{
		open = SubAppPanelTranID.open,
		update = SubAppPanelTranID.update,
		pendingdown = SubAppPanelTranID.pendingDown,
		zip = SubAppPanelTranID.zip
	}

	/// <summary>The list item's transitions, the raw ids SubAppMsgUI registers (114-120).</summary>
	public enum SubAppUITranID : ushort
	{
		cloud = 114,
		local = 115,
		download = 116,
		update = 117,
		decompress = 118,
		error = 119,
		delete = 120
	}

	public enum SubAppUIState : ushort
	{
		init = 113,
		cloud = SubAppUITranID.cloud,
		loacl = SubAppUITranID.local,
		downloading = SubAppUITranID.download,
		update = SubAppUITranID.update,
		zip = SubAppUITranID.decompress,
		error = SubAppUITranID.error,
		del = SubAppUITranID.delete
	}
}
