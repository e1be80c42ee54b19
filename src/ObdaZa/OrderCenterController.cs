/*
 * Acts as the hub that registers, dispatches and releases OrderBase tasks through messages. A
 * created download order is registered and, if it auto-assigns, dispatched at once. A release
 * unregisters the order and may dispatch the next order in its chain, and a resource-modify finish
 * force-ends the named order. DisPatchOrderMsg picks the outgoing message id from the order's
 * type.
 */
using UnityEngine;

namespace ObdaZa
{
    public class OrderCenterController : OrderController
    {
        void Awake()
        {
            // The ids are stored in msgids before RegisterSelf is given the same array, and
            // ConvertInstance runs only after registration.
            msgids = new ushort[]
            {
                18023,
                ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER,
                18025,
                MessageDef.ORDER_ALL_RELEASE,
                MessageDef.RESMODIFY_ORDER_FINISH,
            };
            RegisterSelf(this, msgids);
            ConvertInstance();
        }

        public override bool HandleMessage(MessageBase msg)
        {
            switch (msg.msgID)
            {
                case MessageDef.ORDER_ALL_RELEASE:
                    {
                        OrderBase order = (msg as ObjectMessage).value as OrderBase;
                        // next is captured before the order is unregistered, so the chain can
                        // continue from it afterwards.
                        OrderBase next = order.next;
                        // Passes false here, whereas the forced end for RESMODIFY_ORDER_FINISH
                        // passes true.
                        UnRegisterOrder(order, false);
                        if (next != null)
                        {
                            // 结束一个连贯的任务并且启动下一个
                            if (next.autoAssignTask)
                            {
                                SendMsg(DisPatchOrderMsg(next));
                            }
                        }
                    }
                    break;
                case MessageDef.RESMODIFY_ORDER_FINISH:
                    {
                        StringMessage smsg = msg as StringMessage;
                        // 强制结束一个正在进行的任务
                        if (orderTree.ContainsKey(smsg.value))
                        {
                            // smsg.value is the key into orderTree, and an unknown key is ignored.
                            UnRegisterOrder(orderTree[smsg.value], true);
                        }
                    }
                    break;
                case 18025:
                    {
                        OrderBase order = (msg as ObjectMessage).value as OrderBase;
                        // Dispatches directly, without registering the order or checking
                        // autoAssignTask, unlike the create path.
                        SendMsg(DisPatchOrderMsg(order));
                    }
                    break;
                case ToolMessageHelper.CREATE_FILE_DOWNLOAD_ORDER:
                    {
                        OrderBase order = (msg as ObjectMessage).value as OrderBase;
                        // The order is registered whatever autoAssignTask is. One that does not
                        // auto-assign stays registered without being dispatched here.
                        RegisterOrder(order);
                        // 分配任务
                        if (order.autoAssignTask)
                        {
                            SendMsg(DisPatchOrderMsg(order));
                        }
                    }
                    break;
                // 18023 is registered in Awake, but nothing is done for it here.
                case 18023:
                    break;
                default:
                    break;
            }
            // Returns true for every id, including ones that fall to the default case.
            return true;
        }
        /// <summary>
        /// Maps the order type to the message id that handles it, so downloadResOrder gives 18039
        /// and StreamDataOrder gives 18051. The none type and unmatched types return null, and
        /// callers pass the result straight to SendMsg.
        /// </summary>
        private ObjectMessage DisPatchOrderMsg(OrderBase order)
        {
            ObjectMessage msg = null;
            switch (order.type)
            {
                case OrderType.downloadResOrder:
                    msg = new ObjectMessage(18039, order);
                    break;
                case OrderType.StreamDataOrder:
                    msg = new ObjectMessage(18051, order);
                    break;
                case OrderType.ResModifyOrder:
                    msg = new ObjectMessage(MessageDef.RESMODIFY_ORDER_HANDLE, order);
                    break;
                case OrderType.ResLoadOrder:
                    msg = new ObjectMessage(MessageDef.RESLOAD_ORDER_HANDLE, order);
                    break;
                case OrderType.none:
                    break;
                default:
                    break;
            }
            return msg;
        }
    }
}
