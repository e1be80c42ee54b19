/*
 * State and transition ids of the state machines (FSMSystem / FSMStateBase): the application FSM
 * (BrowserApplicationCtrl), the scene FSMs (Main/Browser/ExtendSceneController) and the download
 * runners, plus the scene kinds (SceneType) and the tag groups (TypeID). A state's id is what it
 * sets as stateID; a transition maps a transition id to the id of the target state, so the two
 * names a caller uses for one state must hold the same value. Zero is never a state or transition.
 */
namespace ObdaZa
{
	/// <summary>
	/// Scene state groups, multiples of FSMDef.FSMSpan (FSMStateBase.getMessageID rounds a state
	/// id down to one of these). Transitions name their target state with these.
	/// </summary>
	public enum StateID
	{
		InitState = 50,
		ActiveState = 100,
		PauseState = 150,
		ChangeState = 200,
		ExitState = 250
	}

	/// <summary>
	/// The ids the scene states set as stateID: the StateID they are reached by.
	/// </summary>
	public enum BrowserTranID
	{
		init = 50,
		active = 100,
		pause = 150,
		changescene = 200,
		exit = 250
	}

	/// <summary>
	/// The extend scene's init state id (StateID.InitState).
	/// </summary>
	public enum ExtendApplicationTranID
	{
		init = 50
	}

	/// <summary>
	/// Scene transitions (SceneControllerBase.ChangeState).
	/// </summary>
	public enum SceneTranID
	{
		init = 1,
		active = 2,
		pause = 3,
		change = 4,
		exit = 5
	}

	/// <summary>
	/// The ids of the application states: BrowserApplicationInitState and
	/// BrowserApplicationActiveState.
	/// </summary>
	public enum SS_BootTranID
	{
		init = 50,
		active = 100
	}

	public enum ApplicationStateID
	{
		Init = (int)SS_BootTranID.init,
		Active = (int)SS_BootTranID.active
	}

	/// <summary>
	/// Application transitions. The init state registers done -> Active, and the
	/// ApplicationActiveMsg handler performs active: one transition under two names, so the boot
	/// goes from init to active.
	/// </summary>
	public enum ApplicationTranID
	{
		init = 1,
		done = 2,
		active = done
	}

	/// <summary>
	/// Where a scene comes from: built into the player (loaded by name, the default) or a
	/// sub-app's scene (loaded through "ExtendScene").
	/// </summary>
	public enum SceneType
	{
		inbulid = 0,
		extend = 1
	}

	/// <summary>
	/// Tag groups: a tag id's hundreds (TypeBase.getTypeID). 301-306 are a packet's states, as
	/// PacketDataController and PacketResHotfixCtrl set them.
	/// </summary>
	public enum TypeID
	{
		ResStateType = 300
	}

	/// <summary>
	/// The ids of the HTTP and stream download runner states.
	/// </summary>
	public enum DownloaderStateID
	{
		init = 1,
		active = 2,
		save = 3,
		finish = 4,
		pause = 5,
		stop = 6,
		error = 7
	}

	/// <summary>
	/// The same states under the names the WWW and stream runner states use; the stream runner
	/// mixes both enums in one machine, so the values match DownloaderStateID.
	/// </summary>
	public enum DownloadStateID
	{
		DownInit = (int)DownloaderStateID.init,
		DownActive = (int)DownloaderStateID.active,
		DownSave = (int)DownloaderStateID.save,
		DownFninsh = (int)DownloaderStateID.finish,
		DownPause = (int)DownloaderStateID.pause,
		DownStop = (int)DownloaderStateID.stop,
		DownError = (int)DownloaderStateID.error
	}

	/// <summary>
	/// Download runner transitions.
	/// </summary>
	public enum DownloaderTranID
	{
		download = 1,
		save = 2,
		downfinish = 3,
		pause = 4,
		stop = 5,
		error = 6
	}

	/// <summary>
	/// Why a download failed (DownResTask.errorid).
	/// </summary>
	public enum DownloaderErrorID
	{
		none = 0,
		httperror = 1,
		rangeerror = 2,
		reserror = 3,
		timeout = 4
	}

	/// <summary>
	/// Resource task runner transitions (ResourceController, ResourceManager).
	/// </summary>
	public enum ResHandlerTranID
	{
		start = 1,
		pause = 2,
		stop = 3,
		destory = 4
	}
}
