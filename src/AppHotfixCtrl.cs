/*
 * Polls for a newer app build and offers the user an update. Start reads the poll interval and the
 * stored build number, then repeats CheckUpdate. When the network is reachable and checking is
 * enabled, each check sends a download order for a config file, and the result comes back to this
 * controller as message 30023. If the downloaded Build is newer, HandleMessage announces it and
 * starts a transaction that logs out and shows a prompt; the prompt's yes button sends Update_APK,
 * which opens the download page in the browser. Other messages stop, restart or trigger the
 * polling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObdaZa;
using UnityEngine;

public class AppHotfixCtrl : HotfixControllerBase
{
	/// <summary>
	/// Seconds between automatic checks, also used as the first delay; Start replaces it with the
	/// stored PlayerPrefs value when one exists.
	/// </summary>
	private float update_span = 10f;

	public bool checkUpdate = true;

	public bool autoCheckUpdate = true;

	private List<AppDataBean> updatelist;

	private AppConfigInfo info;

	private void Awake()
	{
		msgids = new ushort[8] { 30025, 30020, 30023, (ushort)SystemMsgID.Update_APK, 30005, 30006, 15025, 15023 };
		RegisterSelf(this, msgids);
		ConvertInstance();
	}

	private void Start()
	{
		update_span = PlayerPrefs.GetFloat("APP_CHECK_UPDATE_SPAN", update_span);
		info = new AppConfigInfo();
		// Defaults to 1 when nothing is stored, so any downloaded Build of 2 or more counts as
		// newer.
		info.Build = PlayerPrefs.GetInt("buildVersionCode", 1);
		info.platform = Config.DEVICE;
		if (autoCheckUpdate)
		{
			// With the default span, the first check runs after 10 s and then every 10 s.
			InvokeRepeating("CheckUpdate", update_span, update_span);
		}
	}

	public override bool HandleMessage(MessageBase msg)
	{
		AppConfigInfo updateinfo;
		switch (msg.msgID)
		{
		case 30020:
			CheckUpdate();
			break;
		case 30021:
			break;
		case 30022:
			break;
		case 30025:
			// Stops only the timer; checkUpdate stays true, so message 30020 can still run a
			// single check.
			CancelInvoke("CheckUpdate");
			break;
		case 30023:
		{
			updateinfo = (msg as ObjectMessage).value as AppConfigInfo;
			updateinfo.handleText();
			Debug.Log("updateinfo.Build" + updateinfo.Build);
			Debug.Log("info.Build" + info.Build);
			// The comparison is strict. For example, with a stored build of 5, a downloaded 6
			// shows the prompt and a downloaded 5 does nothing.
			if (updateinfo.Build > info.Build)
			{
				SendMsg(new ObjectMessage((ushort)UIMsgID.Check_isNewVersion, updateinfo));
				MsgTransction newtask = new MsgTransction();
				newtask.AddMessage(new MessageBase(UserEvent.EVENT_LOGOUT));
				// When the transaction checks, allow is set to false and the update prompt is
				// shown; its yes button sends Update_APK back to this controller.
				newtask.onCheck += delegate
				{
					newtask.allow = false;
					TipsBean tips = new TipsBean
					{
						buttonNames = new string[2] { "现在更新", "以后再说" },
						title = "版本更新",
						message = updateinfo.instruction,
						yesmsgs = new MessageBase[1]
						{
							new MessageBase((ushort)SystemMsgID.Update_APK)
						}
					};
					SendMsg(new ObjectMessage(SSID.SHOWTIPS, tips));
				};
				newtask.Start();
			}
			break;
		}
		case (ushort)SystemMsgID.Update_APK:
		{
			string url = "http://downloads.example/pup6/d2.html";
			Application.OpenURL(url);
			break;
		}
		case 30005:
			disableCheckUpdate();
			break;
		case 30006:
			enableCheckUpdate();
			break;
		}
		return true;
	}

	private void enableCheckUpdate()
	{
		checkUpdate = true;
		if (autoCheckUpdate)
		{
			// Cancelling first prevents two repeating timers from running at once after repeated
			// enable messages.
			CancelInvoke("CheckUpdate");
			InvokeRepeating("CheckUpdate", update_span, update_span);
		}
	}

	private void disableCheckUpdate()
	{
		checkUpdate = false;
		CancelInvoke("CheckUpdate");
	}

	private void CheckUpdate()
	{
		// A skipped check does not cancel the timer, so the next tick tries again.
		if (Config.getNetState() == NetState.NotReachable)
		{
			return;
		}
		if (!checkUpdate)
		{
			return;
		}
		CreateUpdateAppDownOrder();
		Debug.Log("app CheckUpdate");
	}

	private StreamDataOrder CreateUpdateAppDownOrder()
	{
		AppConfigInfo appConfigInfo = new AppConfigInfo();
		string path = "config/updateinfo.txt";
		// The relative path is resolved against the bucket root using standard Uri rules, so the
		// root needs a trailing slash to keep its last segment.
		appConfigInfo.url = new Uri(new Uri(ExtConfig.BUCKETROOTURL), path).AbsoluteUri;
		appConfigInfo.resname = path;
		appConfigInfo.dataid = base.name;
		appConfigInfo.Tag += "&appconfig";
		appConfigInfo.savepath = Path.Combine(Config.CACHE_ROOTPATH, path);
		appConfigInfo.taskType = TaskType.StreamDataTask;
		StreamDataOrder streamDataOrder = new StreamDataOrder();
		streamDataOrder.autoStartTask = true;
		streamDataOrder.autoAssignTask = true;
		streamDataOrder.needhandleRes.Add(appConfigInfo);
		streamDataOrder.CreatorID = base.name + "@appconfig";
		// The downloaded result is routed to 30023, which HandleMessage compares against
		// info.Build.
		streamDataOrder.updateOrderTargetMsgID.Add(30023);
		SendMsg(new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, streamDataOrder));
		return streamDataOrder;
	}
}
