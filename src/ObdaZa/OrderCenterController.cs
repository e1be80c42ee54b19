using UnityEngine;

namespace ObdaZa
{
    public class OrderCenterController : OrderController
    {
        void Awake()
        {
            msgids = new ushort[]
            {
                18023,
                18024,
                18025,
                18026,
                18027,
            };
            RegisterSelf(this, msgids);
            ConvertInstance();
        }

        public override bool HandleMessage(MessageBase msg)
        {
            switch (msg.msgID)
            {
                case 18026:
                    {
                        OrderBase order = (msg as ObjectMessage).value as OrderBase;
                        OrderBase next = order.next;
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
                case 18027:
                    {
                        StringMessage smsg = msg as StringMessage;
                        // 强制结束一个正在进行的任务
                        if (orderTree.ContainsKey(smsg.value))
                        {
                            UnRegisterOrder(orderTree[smsg.value], true);
                        }
                    }
                    break;
                case 18025:
                    {
                        OrderBase order = (msg as ObjectMessage).value as OrderBase;
                        SendMsg(DisPatchOrderMsg(order));
                    }
                    break;
                case 18024:
                    {
                        OrderBase order = (msg as ObjectMessage).value as OrderBase;
                        RegisterOrder(order);
                        // 分配任务
                        if (order.autoAssignTask)
                        {
                            SendMsg(DisPatchOrderMsg(order));
                        }
                    }
                    break;
                case 18023:
                    break;
                default:
                    break;
            }
            return true;
        }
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
                    msg = new ObjectMessage(18071, order);
                    break;
                case OrderType.ResLoadOrder:
                    msg = new ObjectMessage(18061, order);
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
