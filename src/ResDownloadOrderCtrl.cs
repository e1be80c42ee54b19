/*
 * Keeps one order per CreatorID in orderTree, turns each order's resources into download tasks and
 * drives them through ResDownloadCtrl with ids 3001 to 3005. Start, pause and stop requests arrive
 * keyed by CreatorID. They are forwarded with that order's entry from tasks, which is keyed by
 * order id. Completion (18041) advances the order through UpdateOrder, which saves progress,
 * notifies the order's listeners and unregisters the order once the last task is done. Progress
 * queries are answered through the EventMessage callback.
 */
using UnityEngine;
using System.Collections.Generic;
using ObdaZa;

public class ResDownloadOrderCtrl : OrderController
{
    private void Awake()
    {
        this.msgids = new ushort[]{
            18029, //下载所有文件的消息
            (ushort)MessageTypeID.ADDSUBAPPRESUME,//下载某一个老师的文件
            18033,//销毁所有订单
            (ushort)MessageTypeID.STOPDOWN,//停止
            (ushort)MessageTypeID.PAUSEDOWN,//暂停
            18041, //任务下载成功完成
            18038, //任务下载异常
            18039,//添加订单工单【主动订单】
            18034,//完成订单
            18040,//添加订单工单并立即执行
            MsgID.AppMsgProgressChanged,  //请求下载进度
            18037//删除所有的assetbundle缓存数据（用于外部删除时使用）
        };
        RegisterSelf(this, this.msgids);
        ConvertInstance();
    }
    // ==================== 数据控制消息处理方法 ====================

    private ushort[] msgids;
    public override bool HandleMessage(MessageBase msg)
    {
        ushort msgid = msg.msgID;
        switch (msgid)
        {
            // The string is taken as a CreatorID. An id with no order in orderTree is ignored,
            // here and in the pause and stop cases.
            case (ushort)MessageTypeID.ADDSUBAPPRESUME:

                //有确定子学科信息，则能够获取；
                StringMessage selstringmsg = msg as StringMessage;
                Debug.Log(selstringmsg.value);
                if (orderTree.ContainsKey(selstringmsg.value))
                {
                    Debug.Log("ContainsKey=" + selstringmsg.value);
                    ObjectMessage addmsg1 = new ObjectMessage((ushort)3002, tasks[orderTree[selstringmsg.value].id]); //根据creatorid 用于下载 
                    SendMsg(addmsg1);
                }
                break;
            case (ushort)MessageTypeID.PAUSEDOWN:
                StringMessage selstringmsg2 = msg as StringMessage;

                if (orderTree.ContainsKey(selstringmsg2.value))
                { //根据creatorid
                    ObjectMessage addmsg2 = new ObjectMessage((ushort)3003, tasks[orderTree[selstringmsg2.value].id]); //暂停下载
                    SendMsg(addmsg2);
                }
                break;
            case (ushort)MessageTypeID.STOPDOWN:

                StringMessage selstringmsg3 = msg as StringMessage;

                if (orderTree.ContainsKey(selstringmsg3.value))
                { //根据creatorid
                    ObjectMessage addmsg3 = new ObjectMessage((ushort)3004, tasks[orderTree[selstringmsg3.value].id]); //停止下载
                    SendMsg(addmsg3);
                }
                break;
            case (ushort)18041:  //处理任务下载完成时事件
                ResTask logdonetask = (msg as ObjectMessage).value as ResTask;

                UpdateOrder(logdonetask);

                break;
            case (ushort)18034://处理完成工单的请求
                StringMessage creatorIdMsg = msg as StringMessage;
                DisposeOrder(creatorIdMsg.value);
                break;
            case (ushort)18033://处理销毁所有工单的请求
                // Stop-all is sent to ResDownloadCtrl before the local data is cleared, unlike
                // 18037, which only clears.
                SendMsg(new MessageBase((ushort)3005));
                deleteAlldata();
                break;
            case (ushort)18037:
                deleteAlldata();
                break;
            case (ushort)18039:
                OrderBase prepareorder = (msg as ObjectMessage).value as OrderBase;
                handleOrder(prepareorder);
                break;
            case MsgID.AppMsgProgressChanged:
                EventMessage eventmsg = msg as EventMessage;
                // An unknown CreatorID is answered with progress 0 instead of being skipped, so
                // the callback always runs.
                float progress = 0;
                string creatorid = eventmsg.datas[0] as string;
                if (orderTree.ContainsKey(creatorid))
                {
                    OrderBase progresstask = orderTree[creatorid];
                    progress = getOrderProgress(progresstask);
                }
                // The callback gets a new two-element array, creator id then progress, in place of
                // whatever datas held.
                eventmsg.datas = new object[] { creatorid, progress };
                eventmsg.callback(eventmsg.datas);
                break;
            default:
                break;
        }

        return true;
    }
    /// <summary>
    /// 第一步：处理订单的方法
    /// 第二步：如果有指定子ID的订单则超始化指定的订单，否则提示异常（createchangeappSuccess）
    /// </summary>
    /// <param name="preAssignOrder"></param>
    public void handleOrder(OrderBase preAssignOrder)
    {
        if (preAssignOrder == null)
        {
            Debug.LogError("preAssignOrder is null");
            return;
        }
        Debug.Log("handleOrder" + preAssignOrder.id);
        // Only one order per CreatorID may be live; a second is refused until the first is
        // disposed or finishes in UpdateOrder.
        if (orderTree.ContainsKey(preAssignOrder.CreatorID))
        {
            Debug.LogError("每一个订单链中的订单，只允许按顺序单个处理");
            return;
        }
        orderTree.Add(preAssignOrder.CreatorID, preAssignOrder);
        // The tasks must be registered before tasks[preAssignOrder.id] is read for the 3001 create
        // message. 3002 follows only when autoStartTask is set.
        RegisterDownTask(preAssignOrder as ResOrderBase);
        ObjectMessage msg = new ObjectMessage((ushort)3001, tasks[preAssignOrder.id]);
        SendMsg(msg);
        if (preAssignOrder.autoStartTask)
        {
            ObjectMessage starttask = new ObjectMessage((ushort)3002, tasks[preAssignOrder.id]);
            Debug.Log("autostart  "+ preAssignOrder.CreatorID);
            SendMsg(starttask);
        }
        else
        {
            Debug.Log("autostart false  " + preAssignOrder.CreatorID);
        }
    }
    /// <summary>
    /// 删除某一个CreatorID对应的订单
    /// </summary>
    /// <param name="creatorID"></param>
    private void DisposeOrder(string creatorID)
    {
        OrderBase ordercreatedone = orderTree[creatorID];
        // orderTree[ordercreatedone.CreatorID] is the same order that was just looked up. 18027
        // goes out after that order is unregistered.
        UnRegisterOrder(orderTree[ordercreatedone.CreatorID], true);
        SendMsg(new StringMessage((ushort)18027, ordercreatedone.CreatorID));
    }

    /// <summary>
    /// 处理完成事件
    /// </summary>
    /// <param name="donetask"></param>
    private void UpdateOrder(ResTask donetask)
    {
        // Completions for a CreatorID that is not in orderTree, for example after DisposeOrder,
        // are ignored.
        string creatorid = donetask.CreatorID;
        if (orderTree.ContainsKey(creatorid))
        {
            OrderBase targetOrder = orderTree[creatorid];
            InfoBase tempinfo = targetOrder.getInfo(donetask.resid);
            switch (targetOrder.type)
            {
                case OrderType.downloadResOrder:

                    // For download orders, the order's progress is written to the database and to
                    // PlayerPrefs under the order tag. That key is deleted when the order
                    // finishes.
                    DBHelper.UpdateOrderProgress(targetOrder.CreatorID, (targetOrder as DownloadOrderBase).progress);
                    PlayerPrefs.SetFloat(targetOrder.tag, (targetOrder as DownloadOrderBase).progress);
                    break;
                case OrderType.StreamDataOrder:
                    (tempinfo as IHandleInfoData).handleData((donetask as StreamDataTask).data);
                    break;
                default:
                    break;
            }

            List<ushort> updatemsg = targetOrder.updateOrderTargetMsgID;
            for (int i = 0; i < updatemsg.Count; i++)
            {
                SendMsg(new ObjectMessage(updatemsg[i], tempinfo));
            }

            targetOrder.deleteHandleRes(tempinfo);
            // next is read before UnRegisterTask, and a null next marks this task as the order's
            // last one.
            TaskBase next = donetask.next;

            UnRegisterTask(targetOrder.id, donetask);
            if (next == null)
            {
                // Finishing an order: each listener in OrderFinishTargetMsgID gets the order, the
                // saved progress key is removed, the order is unregistered, and then 18026 is
                // broadcast.
                List<ushort> finishmsg = targetOrder.OrderFinishTargetMsgID;
                for (int i = 0; i < finishmsg.Count; i++)
                {
                    SendMsg(new ObjectMessage(finishmsg[i], targetOrder));
                }
                PlayerPrefs.DeleteKey(targetOrder.tag);
                UnRegisterOrder(orderTree[targetOrder.CreatorID], true);
                SendMsg(new ObjectMessage((ushort)18026, targetOrder));
            }
        }
    }
    public float getOrderProgress(OrderBase order)
    {
        float v = 0;
        // Only download orders report progress; every other type returns 0.
        switch (order.type)
        {
            case OrderType.downloadResOrder:

                float tempsize = 0;
                int count = 0;
                DownResTask temptask = tasks[order.id] as DownResTask; // size*progress
                DownloadOrderBase dorder = order as DownloadOrderBase;
                // Walks the task chain from the order's first task through next until null,
                // summing progress times size. For example, sizes 100 and 300 at progress 0.5 and
                // 0.2 give 50 + 60 = 110, which is passed to CalcProgress.
                while (temptask != null && count < 1) // temp 计算每一个需要下载的任务
                {
                    tempsize += temptask.progress * temptask.size;
                    temptask = temptask.next as DownResTask;
                }
                v = dorder.CalcProgress(tempsize);
                break;
            default:
                break;
        }
        return v;
    }

    public void RegisterDownTask(ResOrderBase order)
    {
        if (order == null)
        {
            Debug.LogError("Add DownloadInfo = null");
            return;
        }
        // One task is made per needhandleRes entry, with its class chosen by the entry's taskType;
        // only stream tasks copy the cookie flag.
        for (ushort i = 0; i < order.needhandleRes.Count; i++)
        {
            ResInfo tempres = order.needhandleRes[i] as ResInfo;
            Debug.LogWarning("resinfo state"+ tempres.state);
            DownResTask newtask = null;
            switch (tempres.taskType)
            {
                case TaskType.WWWDownTask:
                    newtask = new WWWDownTask(tempres);
                    break;
                case TaskType.HttpDownTask:
                    newtask = new HttpDownTask(tempres);
                    break;
                case TaskType.StreamDataTask:
                    newtask = new StreamDataTask(tempres);
                    newtask.IsCookiesEnabled = tempres.isCookiesEnable;
                    break;
            }
            newtask.tag = tempres.Tag;
            // CreatorID is copied onto every task so UpdateOrder can find the order again when the
            // task completes.
            newtask.CreatorID = order.CreatorID;
            RegisterTask(order.id, newtask);
        }
    }
}
