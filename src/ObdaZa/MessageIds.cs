/*
 * The named message ids the controllers send and register (const ushort, so they can be case
 * labels). An id's block of 3000 picks its manager (see MessageID): 3000 download, 6000 resource,
 * 9000 net, 12000 error, 15000 UI, 18000 data, 21000 scene, 24000 user, 27000 application,
 * 30000 hotfix. Where a sender and a handler use two names for one link, one is defined as the
 * other (or as the raw number the other side uses) and commented. Ids whose number nothing in the
 * code fixes take new values clear of the raw ids: from 27001 for the application, and in blocks
 * starting at 15101 (UI), 18201 (data), 27101 and 30101.
 */
namespace ObdaZa
{
	/// <summary>
	/// BrowserApplicationCtrl's ids (27000 block) and the admin user data ids (18000 block).
	/// </summary>
	public class msgIDDefine
	{
		// Application (BrowserApplicationCtrl). 27010 (AuthPanelUI) and 27013 (registered raw)
		// are left to their raw senders.
		public const ushort ApplicationInitMsg = 27001;
		// SSID.ENTER_BROWSERSCENE, sent when the boot state is entered, is this id: it moves the
		// application FSM from init to active.
		public const ushort ApplicationActiveMsg = 27002;
		public const ushort ApplicationStopMsg = 27003;
		public const ushort ApplicationExitMsg = 27004;
		// MessageTypeID.CHANGEPAGE: the sub-app panel's start button sends its PacketResConfig here.
		public const ushort InstallpacketsceneMsg = 27005;
		public const ushort ApplicationLoadSceneComplete = 27006;
		// LogicEvent.DEAL_LOGIN_DATA: after a login, go to the browser scene.
		public const ushort IntoBrowserSceneMsg = 27007;
		// MessageTypeID.OPENNETSETTING: the "check settings" button of the no-network dialog.
		public const ushort ApplicationNetSettings = 27008;
		public const ushort applicationchangeMsg = 27009;
		// XLuaLoader.Back sends raw 27014 with a SceneBean; SceneEvent.EVENT_LOAD is this id too.
		public const ushort ApplicationLoadSceneMsg = 27014;
		// Sent with the next SceneBean before a scene change: ScreenOrientationPanelUI shows the
		// turn-the-device hint when the next scene's orientation differs.
		public const ushort ChangeScene = (ushort)UIMsgID.ScreenOrientation_Change_Order;
		// ApplicationResCtrl's 6030: loads the sub-app's scene bundle (and xlua bundle) for the
		// OrderMessage and sends its finish ids (ApplicationLoadSceneComplete) when done.
		public const ushort LoadResPacket = 6030;

		// Admin user data (AdminUserDataController).
		public const ushort UserDataInitMsg = 18221;
		public const ushort UserDataSaveMsg = 18222;
		public const ushort UserDataDelMsg = 18223;
		public const ushort UserInfoReqMsg = 18224;
		public const ushort UserInfoSystemMsg = 18225;
		public const ushort UserInfoReqDataMsg = 18226;
		public const ushort UserInfoSettingMsg = 18227;
		public const ushort UserInfoViewMsg = 18228;
		public const ushort UserInfoDataOutMsg = 18229;
		public const ushort UserInfoDelViewMsg = 18230;
		// The PlayerPrefsBean setting id that SwitchMsgUI sends (MessageTypeID.SAVEPLAYERPREFS) and
		// the other user data controllers register as raw 18075.
		public const ushort SystemConfigMsg = 18075;
		// The admin's login result goes the way of the other users' logins: a ContextMessage on
		// UserEvent.EVENT_EXECUTE_LOGIN wrapping an IntegerMessage on UserEvent.EVENT_LOGIN_IN.
		public const ushort ChangeUserType = UserEvent.EVENT_EXECUTE_LOGIN;
		public const ushort UserTypeResult = UserEvent.EVENT_LOGIN_IN;
		// The restored admin goes to UserInfoController's EVENT_LOGIN_LAST (raw 24005 in WX).
		public const ushort UserInfoSetMsg = UserEvent.EVENT_LOGIN_LAST;
	}

	/// <summary>
	/// Ids sent by the boot, scene and sub-app panel states.
	/// </summary>
	public class SSID
	{
		public const ushort ENTER_BROWSERSCENE = msgIDDefine.ApplicationActiveMsg;
		// Sent with the new SceneBean after each scene load; the scene controllers' *_START ids
		// (MessageDef) are this id, so the one scene controller alive starts its FSM.
		public const ushort LOADAPP = 21001;
		// The main scene's active state starts the local config load:
		// BrowserDataController's ToolMessageHelper.TOOL_MANAGER_INIT.
		public const ushort ENTER_MAIN = ToolMessageHelper.TOOL_MANAGER_INIT;
		// The browser scene's start fetches the sub-app list (SubAppDataController's 18085,
		// MessageTypeID.REQUESTSUBAPPS).
		public const ushort START_HOME = (ushort)MessageTypeID.REQUESTSUBAPPS;
		// The extend scene's init and the end of the sub-app scene merge show and hide
		// LoadingPanel (15088 / 15089).
		public const ushort ENTER_APP_NEW = 15088;
		public const ushort LOADSUB_APP_FINISH = 15089;
		// A TipsBean with title, message, two buttons and yes messages: DialogTipUI's 15004.
		public const ushort SHOWTIPS = 15004;
		// A TipsBean carrying an id: CustomTipsUI's 15005 shows the tip whose id matches.
		public const ushort SHOW_HIT = 15005;
		// EventMessage(appid) answered with the PacketResConfig: PacketDataController's
		// GET_CONTENT_BY_CONFIG (18015).
		public const ushort GET_SUBAPP_RESCONFIG = ToolMessageHelper.GET_CONTENT_BY_CONFIG;
		// EventMessage(appid) answered with {appid, progress}: ResDownloadOrderCtrl's 18042.
		public const ushort SUBAPP_CONFIG_KEY = 18042;
		// The update button's SubAppBean: UpdatePanelUI's open id.
		public const ushort REQ_UPDATE_PACKET = UIEvent.EVENT_UPDATE_PANEL_OPEN;
		public const ushort RESTART_APP = 27101;
		public const ushort SUBAPPPANEL_RESTORE = 15131;
		public const ushort DISABLE_MASK = 15132;
		public const ushort ENTER_APP = 15133;
		public const ushort START_HOMEVLII = 15134;
		public const ushort OPENAPP_CHANGESCENE = 15135;
		public const ushort SENDJSON = 15136;
		public const ushort SUBAPP_RESCONFIGCHANGED = 15137;
		public const ushort SUBAPP_LAYER_STARTED = 15138;
	}

	/// <summary>
	/// Ids of the data controllers (Browser, Packet, Guest and Native data controllers).
	/// </summary>
	public class ToolMessageHelper
	{
		public const ushort TOOL_MANAGER_INIT = 18201;
		public const ushort LOCAL_CONFIG_LOAD_OVER = 18202;
		public const ushort GET_ALL_PACKET_CONFIG = 18203;
		public const ushort ACCESS_RECORD_INIT = 18204;
		// PacketResCtrl sends 18019 with a found update's order (not started): the packet config
		// is marked 302, which puts the panel in its update state.
		public const ushort PKG_DEL_SUCCESS = 18019;
		// A sub-app's delete (SubAppMsgUI: SubAppDataController's 18090 with the appid) also drops
		// its packet config.
		public const ushort PKG_TO_DEL = 18090;
		// SubAppDataController's 18082: load the sub-apps saved in the database.
		public const ushort GET_ALL_LOCAL_PACKET = 18082;
		// OrderCenterController's 18024: register and dispatch an order.
		public const ushort CREATE_FILE_DOWNLOAD_ORDER = 18024;
		// PacketResCtrl sends 18016 with the PacketVerInfo when an install begins.
		public const ushort PKG_INSTALL_BEGIN = 18016;
		// PacketResCtrl's download orders finish on 18017 and their config reloads on 18018;
		// SubAppDataController marks the app 6 (tag 301) and 2 (tag 303) on them, as here.
		public const ushort PKG_INSTALL_SUCCESS = 18017;
		public const ushort PKG_UPDATE_SUCCESS = 18018;
		// The packet config load orders (PacketResCtrl, ApplicationResCtrl) finish on 18020.
		public const ushort PACKET_CONTENT_RECEIVE = 18020;
		// SubAppDataController asks for a config with EventMessage(18015, callback, appid).
		public const ushort GET_CONTENT_BY_CONFIG = 18015;
		// PacketResCtrl's 6019: read the local version cache of the PacketResConfig.
		public const ushort GET_PACKET_CONTENT_CONFIG = 6019;
		// PacketResHotfixCtrl's 30015 / 30016: add a PacketResConfig to, or drop it from, the
		// update checks.
		public const ushort PACKAGE_LOADED = 30015;
		public const ushort CALLBACK_RECEIVE_CONTENT = 30016;
		// Network state: 18087 pauses all installs (SubAppDataController), 18078 pauses them when
		// only Wi-Fi is allowed, and the WX data controller listens to 18077/18078 to refresh the
		// user info.
		public const ushort NET_UNREACHABLE = 18087;
		public const ushort NET_REACHABLE_WIFI = 18077;
		public const ushort NET_REACHABLE_WWAN = 18078;
		// The PlayerPrefsBean setting, as msgIDDefine.SystemConfigMsg.
		public const ushort SYSTEM_CONFIG_DATA_SWITCH = 18075;
		// Guest user data (GuestUserDataController; 18108-18114 are its raw ids). The guest
		// widget's messages are these ids (UserEvent.*_GUEST).
		public const ushort AFTER_GUEST_LOGIN = 18211;
		public const ushort USER_DATA_CLEAR_DEL = 18212;
		public const ushort USER_LOGIN_INFO_REQUEST = 18213;
		public const ushort RECIEVE_USER_GUEST_LOGIN_INFO = 18214;
		public const ushort SET_NEEDONLYWIFI = 18215;
		public const ushort GET_OUTSIDE_USER_HEADIMG = 18216;
		// The restored guest goes to UserInfoController's EVENT_LOGIN_LAST (raw 24005 in WX).
		public const ushort INIT_USER_INFO = UserEvent.EVENT_LOGIN_LAST;
		// The guest's login result, as the WX one: ContextMessage(EVENT_EXECUTE_LOGIN,
		// IntegerMessage(EVENT_LOGIN_IN, type)).
		public const ushort CHANGE_BROWSER_PAGE = UserEvent.EVENT_EXECUTE_LOGIN;
		public const ushort LOAD_PANEL = UserEvent.EVENT_LOGIN_IN;
	}

	/// <summary>
	/// UserInfoController's ids (24001-24009) and the user widgets' messages to the data
	/// controllers of their user type.
	/// </summary>
	public class UserEvent
	{
		// BrowserDataController sends 24001 once the local config is loaded.
		public const ushort EVENT_INIT = 24001;
		public const ushort EVENT_GETTOKEN = 24002;
		// WXUserDataController sends raw 24003 on a network change.
		public const ushort EVENT_REQUEST_USERINFO = 24003;
		// MainLayerUI's login buttons send 24004 with the user type.
		public const ushort EVENT_LOGIN_IN = 24004;
		// WXUserDataController sends raw 24005 with the restored UserInfoBean.
		public const ushort EVENT_LOGIN_LAST = 24005;
		// MenuUI and AppHotfixCtrl send 24006.
		public const ushort EVENT_LOGOUT = 24006;
		public const ushort EVENT_EXECUTE_LOGIN = 24007;
		public const ushort EVENT_LOGUP = 24008;
		// MainLayerUI asks 24009 for the current user type.
		public const ushort EVENT_GETUSERDATA = 24009;

		// WeChat user: WXUserDataController's raw ids (init, logout, user data, only-Wi-Fi).
		public const ushort EVENT_LISTEN_WEIXIN = 18096;
		public const ushort EVENT_LOGIN_OUT_WXUSER = 18100;
		public const ushort EVENT_GET_WXUSERINFO = 18102;
		public const ushort EVENT_UPDATE_CONFIGINFO_WXUSER = 18105;
		// A refused WeChat sign-in shows the login buttons again (MainLayerUI's 15053).
		public const ushort EVENT_WX_AUTH_DENIED = 15053;

		// Guest user: GuestUserDataController (18107 is its init id).
		public const ushort EVENT_LISTEN_GUEST = 18107;
		public const ushort EVENT_LOGININ_GUEST = ToolMessageHelper.AFTER_GUEST_LOGIN;
		public const ushort EVENT_LOGIN_OUT_GUEST = ToolMessageHelper.USER_DATA_CLEAR_DEL;
		public const ushort EVENT_GET_USERDATA_GUEST = ToolMessageHelper.RECIEVE_USER_GUEST_LOGIN_INFO;
		public const ushort EVENT_UPDATE_CONFIGINFO_GUESTUSER = ToolMessageHelper.SET_NEEDONLYWIFI;

		// Admin user: AdminUserDataController.
		public const ushort EVENT_LISTEN_ADMIN = msgIDDefine.UserDataInitMsg;
		public const ushort EVENT_LOGININ_ADMIN = msgIDDefine.UserDataSaveMsg;
		public const ushort EVENT_LOGIN_OUT = msgIDDefine.UserDataDelMsg;
		public const ushort EVENT_GET_USERDATA_ADMIN = msgIDDefine.UserInfoReqDataMsg;
		public const ushort EVENT_UPDATE_CONFIGINFO_ADMINUSER = msgIDDefine.UserInfoSettingMsg;
	}

	/// <summary>
	/// UI ids of the login panel, the web view and the update panel.
	/// </summary>
	public class UIEvent
	{
		// MainLayerUI: 15052 hides the login buttons, 15051 shows the one of an IntegerMessage's
		// type (1 guest, 2 WeChat).
		public const ushort RECALL_OUTLOGIN_PANEL = 15052;
		public const ushort EVENT_UPDATE_PANEL_SET_ACTIVE = 15051;
		// BrowserMainPanelUI sends the shop URL on 15009, closes on 15011, goes back on 15012,
		// and shows or hides its back button on IntegerMessage 15013.
		public const ushort EVENT_WEBVIEW_OPEN = 15009;
		public const ushort EVENT_WEBVIEW_CLOSE = 15011;
		public const ushort EVENT_WEBVIEW_BACK = 15012;
		public const ushort EVENT_WEBVIEW_BACKFINISH = 15013;
		public const ushort EVENT_UPDATE_PANEL_OPEN = 15121;
		public const ushort EVENT_UPDATE_PANEL_CLOSE = 15122;
		public const ushort EVENT_UPDATEPANEL_SET_RELEASENOTE = 15123;
		public const ushort EVENT_WX_GET_WX_INFO = 15124;
	}

	public class LogicEvent
	{
		// Sent by UserInfoController once a login is done: load the browser scene.
		public const ushort DEAL_LOGIN_DATA = msgIDDefine.IntoBrowserSceneMsg;
		// ObjectMessage(SubAppPanelTranID): SubAppPanelCtrl's CHANGESTATE.
		public const ushort EVENT_SUBAPPENTER = (ushort)MessageTypeID.CHANGESTATE;
	}

	public class SceneEvent
	{
		// ObjectMessage(SceneBean): BrowserApplicationCtrl loads that scene.
		public const ushort EVENT_LOAD = msgIDDefine.ApplicationLoadSceneMsg;
	}

	/// <summary>
	/// NetWXUserController's WeChat requests.
	/// </summary>
	public class NetEventType
	{
		public const ushort EVENT_DOWNLOAD_WXTOKEN = 9008;
		public const ushort EVENT_DOWNLOAD_WXReftoken = 9009;
		public const ushort EVENT_DOWNLOAD_UserInfo = 9010;
	}

	/// <summary>
	/// UpdatePanelUI's download requests.
	/// </summary>
	public class DownLoadEvent
	{
		// EventMessage(appid) answered with the PacketResConfig.
		public const ushort EVENT_NEED_LOAD_INFO = ToolMessageHelper.GET_CONTENT_BY_CONFIG;
		// An order for OrderCenterController (18024).
		public const ushort EVENT_REQUEST_DATA = ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER;
		// The use-mobile-data dialog: DialogTipUI's 15004, as SubAppPanelCtrl's SHOWDIALOG.
		public const ushort EVENT_FORCEDOWNLOADSTOPED = 15004;
		// UpdatePanelUI.restartdown sends, in order, the same kinds of messages as
		// SubAppPanelCtrl.RestartDown (REFRESHCURSUBAPPSTATE, COUNT, REMOVESUBDOWN = raw 18021,
		// STOPDOWN, ADDDOWNTHEQUEUE = raw 6038, CHANGESTATE); these are those ids.
		public const ushort EVENT_RECOVER_DOWNTASK = (ushort)MessageTypeID.REFRESHCURSUBAPPSTATE;
		public const ushort EVENT_START_TASK = (ushort)MessageTypeID.COUNT;
		public const ushort EVENT_ASSIGNMENT_DOWNTASK = (ushort)MessageTypeID.STOPDOWN;
	}

	public class UICommonMessage
	{
		// The head image order's update: MenuUI's 15056, as WXUserDataController adds it.
		public const ushort UPDATE_USER_INFO = (ushort)UIMsgID.Res_UpdateOrder_Finish_MenuIcon;
	}

	/// <summary>
	/// Ids of the sub-app panel and list item states (ActionInvokeStates).
	/// </summary>
	public class MsgID
	{
		// EventMessage(appid) answered with the PacketResConfig (18015).
		public const ushort AppAppGetResConfig = ToolMessageHelper.GET_CONTENT_BY_CONFIG;
		// EventMessage(appid) answered with {appid, progress} (ResDownloadOrderCtrl's 18042).
		public const ushort AppMsgProgressChanged = 18042;
		// A long press puts the list in delete mode and a click takes it out: SubAppMsgUI's
		// deleting / local state ids, which BrowserMainPanelUI (15038 / 15039) and SubAppUI
		// (OPENTOUCHALLSUBAPP / OPENPANINALLSUBAPP) also take.
		public const ushort AppMsgDel = (ushort)UIMsgID.SubAppMsg_Changeto_DeletingState_Order;
		public const ushort AppMsgDelCancel = (ushort)UIMsgID.SubAppMsg_Changeto_LocalState_Order;
		public const ushort SubAppPanelAppdetailPreview = 15141;
		public const ushort SubAppPanelShowImageURI = 15142;
		public const ushort SubAppPanelHideImageURI = 15143;
		public const ushort unloadpicture = 15144;
		public const ushort AppMsgDelApp = 15145;
	}
}
