/*
 * Coordinates resource-load orders. An order arrives with RESLOAD_ORDER_HANDLE and is cached in
 * orderTree under its CreatorID. One task per needed resource is registered in tasks under the
 * order's id, and that task list is sent to the task controller to be created and, if
 * autoStartTask is set, started. START, STOP and PAUSE find the order by its CreatorID string and
 * forward its task list. When a task finishes, RESLOAD_ORDER_UPDATE brings it back, and
 * UpdateOrder feeds the loaded data into the matching info and notifies listeners. After the last
 * task it notifies the finish targets and drops the order. orderTree and tasks, both inherited,
 * are the state every handler shares.
 */
using ObdaZa;
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
///  单资源加载控制类 Res ,加载一个完成整的assetbundle
///  Description :
///      资源加载控制类
///             1、接受 请求创建订单的消息，
///             2、根据订单对象来创建对应的资源任务列表，返回创建的id消息
///             3、如果设置为自动开始，由
///             3、接受产生创建任务的 订单ID，任务开始消息， 发送请求给任务控制中心，执行资源加载
///             4、接受产暂停创建任务的 订单ID，任务暂停消息， 发送暂停给任务控制中心，暂停资源加载
///             5、接受产停止创建任务的 订单ID，任务停止消息， 发送停止给任务控制中心，停止资源加载
///             6、接受更新资源的完成消息  按照任务ID、订单，开始更新order列表中的资源，当一个order所有资源都更新后，根据更新的对象属性标记，发送更新信息。如果是资源包对象
/// </summary>
public class ResLoadOrderCtrl : OrderController
{
   

    void Awake()
    {
        // HandleMessage switches on these IDs, and RegisterSelf subscribes this controller to
        // them.
        msgids = new ushort[] {

                                MessageDef.RESLOAD_ORDER_CREATE,
                                MessageDef.RESLOAD_ORDER_START,
                                MessageDef.RESLOAD_ORDER_DISPOSE_ALL,
                                MessageDef.RESLOAD_ORDER_STOP,
                                MessageDef.RESLOAD_ORDER_PAUSE,
                                MessageDef.RESLOAD_ORDER_UPDATE,
                                MessageDef.RESLOAD_ORDER_DISPOSE,
                                MessageDef.RESLOAD_ORDER_HANDLE,
                              };

        RegisterSelf(this, msgids);

        ConvertInstance();
    }
    

    public override bool  HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case MessageDef.RESLOAD_ORDER_START:
                {
                    StringMessage orderstart = msg as StringMessage;
                    // Orders are looked up by CreatorID, and an unknown ID is ignored without a
                    // log. tasks is keyed by the order's id, a different value, so the task list
                    // is reached through the cached order.
                    if (orderTree.ContainsKey(orderstart.value))
                    {
                        ObjectMessage starttask = new ObjectMessage(MessageDef.RESOURCETASK_START, tasks[orderTree[orderstart.value].id]);

                        SendMsg(starttask);
                    }
                }break;
            case MessageDef.RESLOAD_ORDER_STOP:
                {
                    StringMessage orderstop = msg as StringMessage;
                    if (orderTree.ContainsKey(orderstop.value))
                    {
                        ObjectMessage stoptask = new ObjectMessage(MessageDef.RESOURCETASK_STOP, tasks[orderTree[orderstop.value].id]);

                        SendMsg(stoptask);

                    }
                }break;

            case MessageDef.RESLOAD_ORDER_PAUSE:
                {
                    StringMessage orderpause = msg as StringMessage;
                    if (orderTree.ContainsKey(orderpause.value))
                    {
                        ObjectMessage pausetask = new ObjectMessage(MessageDef.RESOURCETASK_PAUSE, tasks[orderTree[orderpause.value].id]);
                        SendMsg(pausetask);
                    }
                }break;
            case MessageDef.RESLOAD_ORDER_UPDATE:
                {
                    // The finished task comes back here from ResourceTaskCtrl when its type is
                    // WWWLoadTask or FileLoadTask.
                    ObjectMessage updatemsg = msg as ObjectMessage ;
                    ResTask donetask = updatemsg.value as ResTask;

                    UpdateOrder(donetask);
                }
                break;
            case MessageDef.RESLOAD_ORDER_DISPOSE:
                {
                    StringMessage ordersdispose = msg as StringMessage ;
                    DisposeOrder(ordersdispose.value);
                } break;

            case MessageDef.RESLOAD_ORDER_DISPOSE_ALL:
                {
                    // The task controller is told to dispose of everything first, and only then
                    // are the local orders and task lists cleared.
                    SendMsg(new MessageBase(MessageDef.RESOURCETASK_DISPOSE_ALL));
                    deleteAlldata();
                   
                } break;
            case MessageDef.RESLOAD_ORDER_HANDLE:
                {
                    OrderBase preAssignOrder = (msg as ObjectMessage).value as OrderBase; //预处理的订单，把需要处理的资源添加到资源列表中
                    handleOrder(preAssignOrder);
                } break;
            case MessageDef.RESLOAD_ORDER_CREATE:
                {

                } break;
        }

        return true;
    }

  
    // 如果订单列表中没有该订单 
    public void handleOrder(OrderBase preAssignOrder)
    {
        // A null order, including a payload that was not an OrderBase, is logged and ignored.
        if (preAssignOrder == null)
        {
            Debug.LogError("preAssignOrder is null");
            return;
        }
        Debug.Log("handleOrder" + preAssignOrder.id);


        // Only one order per CreatorID may be open at a time. A second order with the same
        // CreatorID is logged and dropped until UpdateOrder or DisposeOrder unregisters the first.
        if (orderTree.ContainsKey(preAssignOrder.CreatorID))
        {
            Debug.Log(preAssignOrder.CreatorID);
            Debug.LogError("每一个订单链中的订单，只允许按顺序单个处理");
            return;
        }

        //把对象缓存起来
        orderTree.Add(preAssignOrder.CreatorID, preAssignOrder);

        // Tasks must be registered before the next lines read tasks[preAssignOrder.id].
        RegisterLoadTask(preAssignOrder as ResOrderBase);

        //创建任务
        ObjectMessage assignTask = new ObjectMessage(MessageDef.RESOURCETASK_CTRL_CREATE, tasks[preAssignOrder.id]);
        SendMsg(assignTask);

        //	//如果自动开始，创建后就开始执行任务
        if (preAssignOrder.autoStartTask)
        {
            // Without autoStartTask the tasks are only created, and a later RESLOAD_ORDER_START
            // carrying the CreatorID starts them.
            ObjectMessage startTask = new ObjectMessage(MessageDef.RESOURCETASK_START, tasks[preAssignOrder.id]);
            Debug.Log("autostart  " + preAssignOrder.CreatorID);
            SendMsg(startTask);
        }

    }




    /// <summary>
    ///  销毁一个订单对应的任务
    /// </summary>
    /// <param name="creatorID"></param>
    void DisposeOrder(string creatorID)
    {
        Debug.Log("DisposeOrder = " + creatorID);
        // Disposing an unknown or already finished CreatorID does nothing.
        if (!orderTree.ContainsKey(creatorID))
            return;
        ResLoadOrder removeorder = orderTree[creatorID] as ResLoadOrder;
     
        UnRegisterOrder(orderTree[removeorder.CreatorID],true);
        // Listeners are told with RESMODIFY_ORDER_FINISH, the same ID ResModifyOrderCtrl sends
        // when it disposes an order.
        SendMsg(new StringMessage(MessageDef.RESMODIFY_ORDER_FINISH, removeorder.CreatorID));
    }


    void UpdateOrder(ResTask donetask)
    {
       
        // RegisterLoadTask copied the order's CreatorID onto each task, which is the only link
        // from a finished task back to its order.
        string reskey = donetask.CreatorID;

        if (orderTree.ContainsKey(reskey))
        {
            ResLoadOrder order = orderTree[reskey] as ResLoadOrder;
            // resid selects which of the order's infos this task loaded.
            ResloadInfo handleinfo = order.getInfo(donetask.resid) as ResloadInfo;

            // The raw data of the ResLoadTask is handed to the info before any listener is told,
            // so listeners receive the processed info rather than the raw data.
            handleinfo.handleData((donetask as ResLoadTask).data);
            List<ushort> targetmsgids = order.updateOrderTargetMsgID;

            // Each listed target gets its own message, and deleteHandleRes is called after each
            // send. For example, two target IDs give two messages and two deleteHandleRes calls
            // with the same info.
            for (int i = 0; i < targetmsgids.Count; i++)
            {
                SendMsg(new ObjectMessage(targetmsgids[i], handleinfo));
                order.deleteHandleRes(handleinfo);
            }
           

            //如果没有子处理任务，说明处理完毕,发送结束消息
            TaskBase nexttask = donetask.next;
            // next is read before the task is unregistered, so the test below uses the link as it
            // stood when the task finished.
            UnRegisterTask( order.id,donetask);
            // A null next marks the order's last task. The finish targets receive the whole order,
            // the order is unregistered, and ORDER_ALL_RELEASE is broadcast with it.
            if (nexttask == null)
            {
                List<ushort> targetmsgids1 = order.OrderFinishTargetMsgID;
                for (int i = 0; i < targetmsgids1.Count; i++)
                {
                    SendMsg(new ObjectMessage(targetmsgids1[i], order));
                }


                UnRegisterOrder(orderTree[order.CreatorID],true);
                SendMsg(new ObjectMessage(MessageDef.ORDER_ALL_RELEASE, order));
            }
        }
    }


    /// <summary>
    /// 通过订单对象，创建任务加入到订单与任务的二维表中
    /// </summary>
    /// <param name="order"></param>
    public void RegisterLoadTask(ResOrderBase order)
    {
        if (order == null)
        {
            Debug.LogError("Add ResOrderBase = null");
            return;
        }


        // One task is created per entry in needhandleRes, so an order with three infos gets three
        // tasks under its id.
        for (ushort i = 0; i < order.needhandleRes.Count; i++)
        {
            ResInfo info = order.needhandleRes[i] as ResInfo;
            TaskBase temptask = null;

            // Only TaskType.WWWLoadTask is mapped to a task class here.
            switch (info.taskType)
            {
                case TaskType.WWWLoadTask:
                    {
                        temptask = new WWWLoadTask(info);

                    }
                    break;
            }

            temptask.tag = info.Tag;
            // The CreatorID copied here is what UpdateOrder later uses to find the order again
            // from a finished task.
            temptask.CreatorID = order.CreatorID;

            RegisterTask(order.id,temptask);
        }
    }

}
