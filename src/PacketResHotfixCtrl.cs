/*
 * Keeps a list of loaded sub-app packages and periodically requests their version info.
 * PACKAGE_LOADED adds a package once, CALLBACK_RECEIVE_CONTENT removes it, 30018 clears the list,
 * and 30017 requests one package's version info at once. CheckUpdate starts 5 s after Start and
 * then walks the list: it drops packages without tag type 303, tags packages whose minver is below
 * the app version with UPDATE and drops them, and sends a version-info download order for the
 * rest, with the result routed to message 6021.
 */
using System.Collections.Generic;
using ObdaZa;
using UnityEngine;

public class PacketResHotfixCtrl : HotfixControllerBase
{
	private float update_span = 10f;

	public bool checkUpdate = true;

	private List<PacketResConfig> updatelist;

	private int appver;

	private void Awake()
	{
		updatelist = new List<PacketResConfig>();
		msgids = new ushort[4] { 30017, ToolMessageHelper.PACKAGE_LOADED, ToolMessageHelper.CALLBACK_RECEIVE_CONTENT, 30018 };
		RegisterSelf(this, msgids);
		ConvertInstance();
	}

	private void Start()
	{
		update_span = PlayerPrefs.GetFloat("SUBAPP_CHECK_UPDATE_SPAN", update_span);
		InvokeRepeating("CheckUpdate", 5f, update_span);
	}

	public override bool HandleMessage(MessageBase msg)
	{
		switch (msg.msgID)
		{
		case 30017:
		{
			ObjectMessage msg2 = msg as ObjectMessage;
			CreateUpdateSubAppResDownOrder(msg2.value as PacketResConfig);
			break;
		}
		case ToolMessageHelper.PACKAGE_LOADED:
		{
			Debug.Log("add subapp CheckUpdate");
			ObjectMessage msg2 = msg as ObjectMessage;
			// The Contains check keeps a package from being queued twice when it is loaded again.
			if (!updatelist.Contains(msg2.value as PacketResConfig))
			{
				updatelist.Add(msg2.value as PacketResConfig);
			}
			break;
		}
		case ToolMessageHelper.CALLBACK_RECEIVE_CONTENT:
		{
			Debug.Log("Dequeue subapp CheckUpdate");
			ObjectMessage msg2 = msg as ObjectMessage;
			updatelist.Remove(msg2.value as PacketResConfig);
			break;
		}
		case 30018:
			updatelist.Clear();
			break;
		}
		return true;
	}

	private void CheckUpdate()
	{
		if (!checkUpdate)
		{
			return;
		}
		Debug.Log("Subapp CheckUpdate");
		// The loop walks backwards, so RemoveAt does not shift entries that have not been visited
		// yet.
		for (int num = updatelist.Count - 1; num >= 0; num--)
		{
			PacketResConfig packetResConfig = updatelist[num];
			if (!packetResConfig.Tags.hasType(303))
			{
				updatelist.RemoveAt(num);
				continue;
			}
			// VERSION is parsed on every pass, and a non-integer value throws and ends the pass.
			// For example, with VERSION "12", minver 10 gets tagged and removed, while minver 12
			// gets an order.
			appver = int.Parse(ExtConfig.VERSION);
			if (packetResConfig.minver < appver)
			{
				packetResConfig.Tags.AddType(new TypeBase(Config.Tag.UPDATE));
				updatelist.RemoveAt(num);
			}
			else
			{
				// The package stays in the list, so it gets a new order on every tick until it is
				// removed by a message or by the version rule.
				CreateUpdateSubAppResDownOrder(updatelist[num]);
			}
		}
	}

	private StreamDataOrder CreateUpdateSubAppResDownOrder(PacketResConfig bean)
	{
		Debug.Log("check update bean appid = " + bean.packetid);
		PacketVerInfo packetVerInfo = new PacketVerInfo(bean.packetid);
		Config.PlatformPacketid(bean.packetid);
		packetVerInfo.Rooturl = Config.baseURLToUpdateURL(bean.url);
		packetVerInfo.taskType = TaskType.StreamDataTask;
		StreamDataOrder streamDataOrder = new StreamDataOrder();
		streamDataOrder.autoStartTask = true;
		streamDataOrder.autoAssignTask = true;
		streamDataOrder.needhandleRes.Add(packetVerInfo);
		streamDataOrder.CreatorID = bean.packetid;
		// The suffix is appended to any existing tag on the new order.
		streamDataOrder.tag += "@checkupdate";
		streamDataOrder.updateOrderTargetMsgID.Add(6021);
		ObjectMessage msg = new ObjectMessage(ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER, streamDataOrder);
		SendMsg(msg);
		return streamDataOrder;
	}
}
