/*
 * Coordinates resource-modification orders in the same way the load controller handles load
 * orders. An order arrives with RESMODIFY_ORDER_HANDLE and is cached in orderTree by CreatorID.
 * Its resources become tasks under the order's id, and the task list is sent to the task
 * controller for creation and, optionally, an immediate start. Finished tasks return as
 * RESMODIFY_ORDER_UPDATE. UpdateOrder forwards the stored info unchanged to the order's update
 * targets, and after the last task it notifies the finish targets and unregisters the order.
 * Unlike the load controller, it builds DecompressTask tasks and does not process any task data
 * itself.
 */
using ObdaZa;

using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

/// <summary>
///  单资源修改管理类
///  Description :
///      资源修改管理类
///             1、接受请求资源操作的消息
///             2、资源操作控制管理类，根据，资源类型，初始化订单对应的任务列表，创建，开启任务
///              任务之间的委派由订单控制管理类控制
/// </summary>
public class ResModifyOrderCtrl : OrderController
{
    // Use this for initialization
    void Awake()
    {

        // HandleMessage switches on these IDs, and RegisterSelf subscribes this controller to
        // them.
        msgids = new ushort[] {
                               MessageDef.RESMODIFY_ORDER_CREATE,
                                MessageDef.RESMODIFY_ORDER_START,
                                 MessageDef.RESMODIFY_ORDER_DISPOSE_ALL,
				                MessageDef.RESMODIFY_ORDER_STOP,
				                MessageDef.RESMODIFY_ORDER_PAUSE,
                                MessageDef.RESMODIFY_ORDER_UPDATE,
                                MessageDef.RESMODIFY_ORDER_DISPOSE,
                                MessageDef.RESMODIFY_ORDER_HANDLE
                              };

        RegisterSelf(this, msgids);

        ConvertInstance();
    }


    /// <summary>
    ///  外部化进入的ORDER类型消息
    /// </summary>
    /// <param name="msg"></param>
    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case MessageDef.RESMODIFY_ORDER_START:
                {

                    StringMessage orderstart = msg as StringMessage;
                    // The string payload is a CreatorID, and an unknown one is ignored. The
                    // message carries tasks[order.id], found through the cached order.
                    if (orderTree.ContainsKey(orderstart.value))
                    {
                        ObjectMessage startresmodifytask = new ObjectMessage(MessageDef.RESOURCETASK_START, tasks[orderTree[orderstart.value].id]);
                        SendMsg(startresmodifytask);
                    }
                } break;
            case MessageDef.RESMODIFY_ORDER_STOP:
                {
                    StringMessage orderstop = msg as StringMessage;
                    if (orderTree.ContainsKey(orderstop.value))
                    {
                        ObjectMessage stopresmodifytask = new ObjectMessage(MessageDef.RESOURCETASK_STOP, tasks[orderTree[orderstop.value].id]);
                        SendMsg(stopresmodifytask);
                    }
                } break;
            case MessageDef.RESMODIFY_ORDER_PAUSE:
                {
                    StringMessage orderpause = msg as StringMessage;
                    if (orderTree.ContainsKey(orderpause.value))
                    {
                        ObjectMessage pauseresmodifytask = new ObjectMessage(MessageDef.RESOURCETASK_PAUSE, tasks[orderTree[orderpause.value].id]);
                        SendMsg(pauseresmodifytask);
                    }
                } break;
            case MessageDef.RESMODIFY_ORDER_UPDATE:
                {
                    ObjectMessage dmodifyorder = msg as ObjectMessage;
                    // ResourceTaskCtrl routes only DecompressTask completions to this message.
                    ResTask donetask = dmodifyorder.value as ResTask;

                    UpdateOrder(donetask);
                }
                break;
            case MessageDef.RESMODIFY_ORDER_DISPOSE_ALL:
                {
                    // The task controller disposes of everything before this controller's own
                    // order and task tables are cleared.
                    SendMsg(new MessageBase(MessageDef.RESOURCETASK_DISPOSE_ALL));
                    deleteAlldata();
                }break;
            //删除对应的订单任务列表
            case MessageDef.RESMODIFY_ORDER_DISPOSE:
                {
                    StringMessage ordersdispose = msg as StringMessage;
                    DisposeOrder(ordersdispose.value);
                }break;
            case MessageDef.RESMODIFY_ORDER_HANDLE:
                {
                    OrderBase preAssignOrder = (msg as ObjectMessage).value as OrderBase; //预处理的订单，把需要处理的资源添加到资源列表中
                    handleOrder(preAssignOrder);
                } break;
            case MessageDef.RESMODIFY_ORDER_CREATE:
                {

                } break;
        }


        return true;
    }

   

    // 如果订单列表中没有该订单 
    public void handleOrder(OrderBase preAssignOrder)
    {
        // A null order, including a payload that was not an OrderBase, is logged and dropped.
        if (preAssignOrder == null)
        {
            Debug.LogError("preAssignOrder is null");
            return;
        }
        Debug.Log("handleOrder" + preAssignOrder.id);


        // A second order with a CreatorID still in orderTree is refused until the first one
        // finishes or is disposed.
        if (orderTree.ContainsKey(preAssignOrder.CreatorID))
        {
            Debug.LogError("每一个订单链中的订单，只允许按顺序单个处理");
            return;
        }

        //把对象缓存起来
        orderTree.Add(preAssignOrder.CreatorID, preAssignOrder);

        // Tasks are registered first because the next step reads tasks[preAssignOrder.id].
        RegisterModifyTask(preAssignOrder as ResOrderBase);

        //创建任务
        ObjectMessage assignTask = new ObjectMessage(MessageDef.RESOURCETASK_CTRL_CREATE, tasks[preAssignOrder.id]);
        SendMsg(assignTask);

        //	//如果自动开始，创建后就开始执行任务
        if (preAssignOrder.autoStartTask)
        {
            // Without autoStartTask the tasks stay created but idle until RESMODIFY_ORDER_START
            // names this CreatorID.
            ObjectMessage startTask = new ObjectMessage(MessageDef.RESOURCETASK_START, tasks[preAssignOrder.id]);
            Debug.Log("autostart  " + preAssignOrder.CreatorID);
            SendMsg(startTask);
        }
        else
        {
            Debug.Log("autostart false  " + preAssignOrder.CreatorID);
        }

    }


    void DisposeOrder(string creatorID)
    {
        // An unknown CreatorID returns silently, so disposing twice has no further effect.
        if (!orderTree.ContainsKey(creatorID))
        {
            return;
        }
        OrderBase removeorder = orderTree[creatorID];
        
        UnRegisterOrder(orderTree[removeorder.CreatorID],true);
        SendMsg(new StringMessage(MessageDef.RESMODIFY_ORDER_FINISH, removeorder.CreatorID));
    }




    void UpdateOrder(ResTask donetask)
    {
       
        // The task's CreatorID, set in RegisterModifyTask, leads back to the owning order.
        string reskey = donetask.CreatorID;

        if (orderTree.ContainsKey(reskey))
        {
            OrderBase order = orderTree[reskey];
            InfoBase doneinfo = order.getInfo(donetask.resid);
            
            List<ushort> targetmsgids = order.updateOrderTargetMsgID;
            for (int i = 0; i < targetmsgids.Count; i++)
            {
                // The info is sent exactly as stored on the order, with no data from the task
                // merged into it.
                SendMsg(new ObjectMessage(targetmsgids[i], doneinfo));
            }
            // The info is removed from the order's pending resources once, after all targets have
            // been told.
            order.deleteHandleRes(doneinfo);       

            //如果没有子处理任务，说明处理完毕,发送结束消息
            TaskBase nexttask = donetask.next;
            UnRegisterTask(order.id,donetask);


            // A null next means this was the order's last task. The finish targets get the order,
            // which is then unregistered and announced with ORDER_ALL_RELEASE.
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
    public void RegisterModifyTask(ResOrderBase order)
    {


        if (order == null)
        {
            Debug.LogError("Add ResOrderBase = null");
            return;
        }

        // Each needhandleRes entry yields one task under the order's id.
        for (ushort i = 0; i < order.needhandleRes.Count; i++)
        {
            ResInfo info = order.needhandleRes[i] as ResInfo;

            TaskBase temptask = null;

            switch (info.taskType)
            {
                case TaskType.DecompressTask:
                    {

                        // Only TaskType.DecompressTask is mapped here, and its info is passed on
                        // cast to Zipinfo.
                        temptask = new DecompressTask(info as Zipinfo);
                    }break;
               
            }

            temptask.tag = info.Tag;
            // Copying CreatorID onto the task is what lets UpdateOrder locate the order when the
            // task returns.
            temptask.CreatorID = order.CreatorID;
            RegisterTask(order.id,temptask);
        }
    }

}
