/*
 * Routes download commands to the DownloadCtrlBase task operations and relays task outcomes
 * outward. Ids 3001 to 3005 are create, start, pause, stop and stop-all; ResDownloadOrderCtrl
 * sends them. Finish and progress reports are re-sent under 18041/18052 and 18053, and errors are
 * thrown as MessageException. Each payload is read as an ObjectMessage whose value is the task.
 */
using UnityEngine;
using ObdaZa;

public class ResDownloadCtrl : DownloadCtrlBase
{
    private void Awake()
    {
        RegisterSelf(this, new ushort[]{3001,3002,3003,3004,3005
                                        ,(ushort)DownloadMSG.Msg_Down_Single_Finish,3006
                                        ,3010
                                        ,(ushort)DownloadMSG.Msg_Down_Single_Error,(ushort)DownloadMSG.Msg_Down_Single_Try
                                        });
        ConvertInstance();
    }
    public override bool HandleMessage(MessageBase msg)
    {
        ushort msgid = msg.msgID;
        switch (msgid)
        {

            // handleOrder in ResDownloadOrderCtrl sends 3001 for a task before it sends any 3002
            // for that task.
            case (ushort)3002: //开始下载单独一个任务,创建任务下载
                ObjectMessage startmsg = msg as ObjectMessage;
                DownResTask starttask = startmsg.value as DownResTask;
                this.StartTask(starttask);
                break;

            case (ushort)3003: //暂停单独一个
                ObjectMessage objmsg = msg as ObjectMessage;
                DownResTask pausetask = objmsg.value as DownResTask;
                this.PauseTask(pausetask);
                break;

            case (ushort)3004: //停止单独一个
                ObjectMessage objmsg2 = msg as ObjectMessage;
                DownResTask stoptask = objmsg2.value as DownResTask;
                this.StopTask(stoptask);
                break;

            case (ushort)3001: //指添加一个任务，去管理并下载该任务
                ObjectMessage objmsg1 = msg as ObjectMessage;
                DownResTask task = objmsg1.value as DownResTask;
                this.CreateTask(task);
                break;

            case (ushort)DownloadMSG.Msg_Down_Single_Finish: // 完成,给对应的OrderController发送完成消息
                ObjectMessage resdonemsg = msg as ObjectMessage;
                // The completion id depends on the task type: WWW and Http tasks give 18041, which
                // ResDownloadOrderCtrl handles by advancing the order, and StreamData tasks give
                // 18052. Any other type keeps the 18041 default.
                ushort doneMsgId = 18041;
                switch ((ushort)(resdonemsg.value as TaskBase).type)
                {
                    case (ushort)TaskType.WWWDownTask:
                        doneMsgId = 18041;
                        break;
                    case (ushort)TaskType.HttpDownTask:
                        doneMsgId = 18041;
                        break;
                    case (ushort)TaskType.StreamDataTask:
                        doneMsgId = 18052;
                        break;
                }
                ObjectMessage sendmsg = new ObjectMessage(doneMsgId, resdonemsg.value);
                SendMsg(sendmsg);
                break;
            case (ushort)DownloadMSG.Msg_Down_Single_Try://进度消息，给对应的controller发送进度
                ObjectMessage progressmsg = msg as ObjectMessage;

                // The progress payload is passed on unchanged under id 18053.
                ObjectMessage resprogressmsg = new ObjectMessage((ushort)18053, progressmsg.value);
                SendMsg(resprogressmsg);
                break;
            case (ushort)3005: //全部停止下载
                StopAll();
                break;
            case (ushort)DownloadMSG.Msg_Down_Single_Error: //出错，抛出给外部处理
                ObjectMessage errormsg = msg as ObjectMessage;
                // The error is raised instead of answered, so return true is not reached. The
                // entry carries both the original message and its payload for whoever catches it.
                MessageException exception2 = new MessageException();
                exception2.errorentry = new ErrorHandleEntry();
                exception2.errorentry.errormsg = msg;
                exception2.errorentry.info = errormsg.value;
                throw exception2;

        }

        return true;
    }
}
