/*
 * Tracks download orders by CreatorID and turns finished stream tasks into messages. handleOrder
 * (message 18051) stores an order in orderTree, registers one StreamDataTask per resource,
 * announces the tasks with 3001 and, if autoStartTask is set, starts them with 3002. When a task
 * finishes (18052), UpdateOrder feeds its data into the matching info, sends that info to every
 * updateOrderTargetMsgID and removes the task; when no next task remains, it also sends the finish
 * messages and unregisters the order. Message 18053 delivers cached data the same way but removes
 * nothing. Other messages forward 3002, 3003 or 3004 for an order's tasks, dispose an order or
 * delete all data.
 */
using System.Collections.Generic;
using ObdaZa;

public class StreamDownOrderCtrl : OrderController
{
	private void Awake()
	{
		msgids = new ushort[10]
		{
			18044, 18045, 18048, 18046, 18047, 18052, 18051, 18049, 18050, 18053
		};
		RegisterSelf(this, msgids);
		ConvertInstance();
	}

	public override bool HandleMessage(MessageBase msg)
	{
		switch (msg.msgID)
		{
		case 18052:
		{
			ResTask donetask = (msg as ObjectMessage).value as ResTask;
			UpdateOrder(donetask);
			break;
		}
		case 18053:
		{
			ResTask donetask = (msg as ObjectMessage).value as ResTask;
			UpdateOrderFromCache(donetask);
			break;
		}
		case 18049:
		{
			StringMessage stringMessage = msg as StringMessage;
			// DisposeOrder indexes orderTree directly, so an unknown CreatorID throws
			// KeyNotFoundException.
			DisposeOrder(stringMessage.value);
			break;
		}
		case 18045:
		{
			StringMessage stringMessage = msg as StringMessage;
			// Unknown CreatorIDs are ignored; the tasks are looked up by the order's id, not by
			// its CreatorID.
			if (orderTree.ContainsKey(stringMessage.value))
			{
				ObjectMessage msg2 = new ObjectMessage(3002, tasks[orderTree[stringMessage.value].id]);
				SendMsg(msg2);
			}
			break;
		}
		case 18047:
		{
			StringMessage stringMessage = msg as StringMessage;
			if (orderTree.ContainsKey(stringMessage.value))
			{
				ObjectMessage msg4 = new ObjectMessage(3003, tasks[orderTree[stringMessage.value].id]);
				SendMsg(msg4);
			}
			break;
		}
		case 18046:
		{
			StringMessage stringMessage = msg as StringMessage;
			if (orderTree.ContainsKey(stringMessage.value))
			{
				ObjectMessage msg3 = new ObjectMessage(3004, tasks[orderTree[stringMessage.value].id]);
				SendMsg(msg3);
			}
			break;
		}
		case 18048:
		{
			// Message 3005 is sent before this controller deletes its own data.
			MessageBase messageBase = new MessageBase(3005);
			SendMsg(messageBase);
			deleteAlldata();
			break;
		}
		case 18051:
		{
			OrderBase order = (msg as ObjectMessage).value as OrderBase;
			handleOrder(order);
			break;
		}
		case 18050:
			deleteAlldata();
			break;
		case 18044:
			break;
		}
		return true;
	}

	public void handleOrder(OrderBase preAssignOrder)
	{
		if (preAssignOrder == null)
		{
			UnityEngine.Debug.LogError("preAssignOrder is null");
			return;
		}
		UnityEngine.Debug.Log("handleOrder" + preAssignOrder.id);
		// Only one order per CreatorID can be tracked at a time; a second order is logged and
		// dropped until the first is removed by UpdateOrder or DisposeOrder.
		if (orderTree.ContainsKey(preAssignOrder.CreatorID))
		{
			UnityEngine.Debug.LogError("每一个订单链中的订单，只允许按顺序单个处理 = " + preAssignOrder.CreatorID);
			return;
		}
		orderTree.Add(preAssignOrder.CreatorID, preAssignOrder);
		UnityEngine.Debug.LogWarning("add orderTree[doneorder.CreatorID] = " + preAssignOrder.CreatorID);
		RegisterDownTask(preAssignOrder as ResOrderBase);
		ObjectMessage msg = new ObjectMessage(3001, tasks[preAssignOrder.id]);
		SendMsg(msg);
		if (preAssignOrder.autoStartTask)
		{
			ObjectMessage msg2 = new ObjectMessage(3002, tasks[preAssignOrder.id]);
			UnityEngine.Debug.Log("autostart  " + preAssignOrder.CreatorID);
			SendMsg(msg2);
		}
		else
		{
			UnityEngine.Debug.Log("autostart false  " + preAssignOrder.CreatorID);
		}
	}

	private void DisposeOrder(string creatorID)
	{
		OrderBase orderBase = orderTree[creatorID];
		UnRegisterOrder(orderTree[orderBase.CreatorID], true);
		// Message 18027 is sent only after the order has been unregistered.
		SendMsg(new StringMessage(18027, orderBase.CreatorID));
	}

	private void UpdateOrderFromCache(ResTask donetask)
	{
		string creatorID = donetask.CreatorID;
		if (orderTree.ContainsKey(creatorID))
		{
			OrderBase orderBase = orderTree[creatorID];
			InfoBase info = orderBase.getInfo(donetask.resid);
			(info as IHandleInfoData).handleData((donetask as StreamDataTask).data);
			List<ushort> updateOrderTargetMsgID = orderBase.updateOrderTargetMsgID;
			for (int i = 0; i < updateOrderTargetMsgID.Count; i++)
			{
				SendMsg(new ObjectMessage(updateOrderTargetMsgID[i], info));
			}
		}
	}

	private void UpdateOrder(ResTask donetask)
	{
		string creatorID = donetask.CreatorID;
		if (orderTree.ContainsKey(creatorID))
		{
			OrderBase orderBase = orderTree[creatorID];
			InfoBase info = orderBase.getInfo(donetask.resid);
			(info as IHandleInfoData).handleData((donetask as StreamDataTask).data);
			List<ushort> updateOrderTargetMsgID = orderBase.updateOrderTargetMsgID;
			for (int i = 0; i < updateOrderTargetMsgID.Count; i++)
			{
				SendMsg(new ObjectMessage(updateOrderTargetMsgID[i], info));
			}
			orderBase.deleteHandleRes(info);
			// next is read before UnRegisterTask, because it is what decides whether the order is
			// complete.
			TaskBase next = donetask.next;
			UnRegisterTask(orderBase.id, donetask);
			UnityEngine.Debug.LogWarning("update orderTree[doneorder.CreatorID] = " + orderBase.CreatorID);
			// A null next marks the last task. For example, in an order with two resources, the
			// first completion sends only updates, and the second also sends the finish messages
			// and removes the order.
			if (next == null)
			{
				List<ushort> orderFinishTargetMsgID = orderBase.OrderFinishTargetMsgID;
				for (int j = 0; j < orderFinishTargetMsgID.Count; j++)
				{
					SendMsg(new ObjectMessage(orderFinishTargetMsgID[j], orderBase));
				}
				// Deletes the PlayerPrefs entry whose key is the order's tag.
				UnityEngine.PlayerPrefs.DeleteKey(orderBase.tag);
				UnityEngine.Debug.LogWarning("del orderTree[doneorder.CreatorID] = " + orderBase.CreatorID);
				UnRegisterOrder(orderTree[orderBase.CreatorID], true);
				SendMsg(new ObjectMessage(18026, orderBase));
			}
		}
	}

	public void RegisterDownTask(ResOrderBase order)
	{
		if (order == null)
		{
			UnityEngine.Debug.LogError("Add DownloadInfo = null");
			return;
		}
		ushort num = 0;
		// Every resource becomes a StreamDataTask, whatever its taskType. Copying CreatorID is
		// what lets UpdateOrder find the order again when the task finishes.
		while (num < order.needhandleRes.Count)
		{
			ResInfo resInfo = order.needhandleRes[num] as ResInfo;
			DownResTask downResTask = null;
			downResTask = new StreamDataTask(resInfo);
			downResTask.IsCookiesEnabled = resInfo.isCookiesEnable;
			downResTask.tag = resInfo.Tag;
			downResTask.CreatorID = order.CreatorID;
			RegisterTask(order.id, downResTask);
			num++;
		}
	}
}
