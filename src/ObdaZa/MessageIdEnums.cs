/*
 * The message ids its callers use as enums, always cast to ushort: the UI controllers'
 * MessageTypeID and UIMsgID, ResMsgID, SystemMsgID, and the error and download ids of the
 * download, resource and data managers. Joins to other names are commented as in MessageIds.cs;
 * ids whose number nothing in the code fixes take new values in the blocks from 15101, 18241 and
 * 30101.
 */
namespace ObdaZa
{
	/// <summary>
	/// Ids of the sub-app list (SubAppUI), detail panel (SubAppPanelCtrl) and switches (SwitchMsgUI).
	/// </summary>
	public enum MessageTypeID : ushort
	{
		// SubAppDataController's list messages: 15042 a SubAppBean to show, 15036 its refreshed
		// info, 15040 its icon, 15035 an empty list.
		ADDSUBAPP = 15042,
		REFRESHSUBAPP = 15036,
		ICONSUBITEM = 15040,
		NETWORKERROR = 15035,
		// Delete mode on and off, as MsgID.AppMsgDel / AppMsgDelCancel.
		OPENTOUCHALLSUBAPP = (ushort)UIMsgID.SubAppMsg_Changeto_DeletingState_Order,
		OPENPANINALLSUBAPP = (ushort)UIMsgID.SubAppMsg_Changeto_LocalState_Order,
		// A list item's click sends its SubAppBean as UIMsgID.MenuUI_StartApp_Order: the panel opens.
		OPENSUBAPP = (ushort)UIMsgID.MenuUI_StartApp_Order,
		REFRESHSUBUI = 15111,
		SETPANIN = 15112,
		SETTOUCH = 15113,
		CHANGESTATE = 15114,
		CHANGESTATECOMPLETE = 15115,
		EXITSUBAPP = 15116,
		FOLLOWCLICK = 15117,
		AUTOFOLLOWCLICK = 15118,
		NIGHTMODE = 15119,
		// The TipsBean dialog: DialogTipUI's 15004.
		SHOWDIALOG = 15004,
		// SubAppDataController's 18085: fetch the sub-app list for the user.
		REQUESTSUBAPPS = 18085,
		// The PlayerPrefsBean setting the user data controllers and SubAppDataController take (18075).
		SAVEPLAYERPREFS = msgIDDefine.SystemConfigMsg,
		// Download control by appid (the order's CreatorID), ResDownloadOrderCtrl's ids:
		// 18030 start, 18031 stop, 18032 pause.
		ADDSUBAPPRESUME = 18030,
		STOPDOWN = 18031,
		PAUSEDOWN = 18032,
		// SubAppDataController's 18091 marks the app as installing (type 3), as
		// UpdatePanelUI.startUpdate sends it before 18030.
		ADDSUBAPPPENDING = 18091,
		// SubAppResCtrl's install order for the SubAppBean (UpdatePanelUI sends it as raw 6038).
		ADDDOWNTHEQUEUE = MessageDef.SUBAPP_CTRL_CREATEINSTALL,
		// UpdatePanelUI.restartdown sends raw 18021 where SubAppPanelCtrl.RestartDown sends this.
		REMOVESUBDOWN = 18021,
		// SubAppDataController's 18092: send the app's SubAppBean to the list again.
		RLOCALSUBAPPBYID = 18092,
		REFRESHCURSUBAPPSTATE = 18241,
		COUNT = 18242,
		CHECKTAGS = 18243,
		OPENNETSETTING = msgIDDefine.ApplicationNetSettings,
		CHANGEPAGE = msgIDDefine.InstallpacketsceneMsg
	}

	/// <summary>
	/// Ids of MenuUI, QAPanelUI, ScreenOrientationPanelUI and the list items (SubAppMsgUI).
	/// </summary>
	public enum UIMsgID : ushort
	{
		// The yes/no dialog: DialogTipUI's 15004.
		Tips_Yesorno_Order = 15004,
		// MenuUI's three ids: the head image order's update (WXUserDataController adds 15056),
		// no user, and AppHotfixCtrl's new version (15058 with the AppConfigInfo).
		Res_UpdateOrder_Finish_MenuIcon = 15056,
		Res_UpdateOrder_Finish_UserNull = 15057,
		Check_isNewVersion = 15058,
		// BrowserMainPanelUI's delete-mode title (15038) and bookshelf title (15039).
		SubAppMsg_Changeto_DeletingState_Order = 15038,
		SubAppMsg_Changeto_LocalState_Order = 15039,
		// SubAppDataController's refreshed SubAppBean (15036) and its icon (15040).
		SubAppMsg_UpdateInfo_Order = 15036,
		SubAppMsg_Change_Icon_Order = 15040,
		ScreenOrientation_Change_Order = 15101,
		QA_Open_Order = 15102,
		QA_Close_Order = 15103,
		SubAppMsg_Changeto_DownState_Order = 15104,
		MenuUI_StartApp_Order = 15105
	}

	public enum ResMsgID : ushort
	{
		// An order for OrderCenterController (18024).
		Res_Fifo_Order = 18024,
		// Stop the app's download order (ResDownloadOrderCtrl's 18031).
		Res_Stop_Task_Order = 18031,
		// Delete the app's cached files and version cache (PacketResCtrl's 6022).
		Res_Delect_App_Order = 6022
	}

	public enum SystemMsgID : ushort
	{
		// AppHotfixCtrl's 30024 opens the download page of the new version.
		Update_APK = 30024,
		Open_Update = 30101
	}

	public enum DownloadMSG : ushort
	{
		// ResDownloadCtrl's task done (3008) and task error (3009), as the WWW runner sends them.
		Msg_Down_Single_Finish = 3008,
		Msg_Down_Single_Error = 3009,
		// The stream runner's cached data (loadCookies), sent before it fetches a fresh copy:
		// ResDownloadCtrl's 3007 hands it on to StreamDownOrderCtrl's 18053, which gives it to the
		// order's info, so the cached copy shows at once.
		Msg_Down_Single_Try = 3007,
		// A failed order's CreatorID: ResDownloadOrderCtrl's 18034, as the WWW runner sends it.
		Msg_Down_Error_Self = 18034,
		// DownloadManager's failure report, MessageCenter's id for the download range.
		Msg_Down_Error = 12009
	}

	public enum ResourceMSG : ushort
	{
		Msg_Res_Error = 12012
	}

	public enum DataMSG : ushort
	{
		Msg_Data_Error = 12007
	}
}
