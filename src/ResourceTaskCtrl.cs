/*
 * Acts on the task lists that the order controllers send: it creates, starts, pauses and stops
 * them, and stops everything on DISPOSE_ALL. When a task reports that it has loaded, the task is
 * sent back to the order controller that owns its type. When a task reports an error, the error is
 * raised as a MessageException.
 */
using ObdaZa;

using System;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.SceneManagement;



public class  ResourceTaskCtrl : ResourceController
{
    // Use this for initialization
     void Awake()
    {

        // These IDs match the messages ResLoadOrderCtrl and ResModifyOrderCtrl send, and
        // RegisterSelf subscribes this controller to them.
        msgids = new ushort[] {
                                MessageDef.RESOURCETASK_CTRL_CREATE,
                                MessageDef.RESOURCETASK_START,
                                MessageDef.RESOURCETASK_PAUSE,
                                MessageDef.RESOURCETASK_STOP,
                                MessageDef.RESOURCETASK_DISPOSE_ALL,
                                MessageDef.RESOURCETASK_CTRL_LOADED,
                                MessageDef.RESOURCETASK_ERROR
                              };

        RegisterSelf(this, msgids);

        ConvertInstance();

        

    }




    public override bool HandleMessage(MessageBase msg)
    {

        switch (msg.msgID)
        {
            case MessageDef.RESOURCETASK_CTRL_CREATE:
                {

                    ObjectMessage ordercreatetask = msg as ObjectMessage;

                    // The payload is the task list an order controller took from its tasks table,
                    // passed on cast to ResTask.
                    CreateTask(ordercreatetask.value as ResTask);


                }break;

            //激活一个订单的第一个资源
            case MessageDef.RESOURCETASK_START:
                {

                    ObjectMessage message = msg as ObjectMessage;
                   

                    StartTask(message.value as ResTask);


                }break;
            case MessageDef.RESOURCETASK_PAUSE:
                {

                    ObjectMessage message = msg as ObjectMessage;

                    PauseTask(message.value as ResTask);

                } break;

            //停止激活当前订单下的所有资源
            case MessageDef.RESOURCETASK_STOP:
                {
                    ObjectMessage message = msg as ObjectMessage;
                    StopTask(message.value as ResTask);


                }
                break;

            case MessageDef.RESOURCETASK_CTRL_LOADED:

                {
                    ObjectMessage objecttaskmodify = msg as ObjectMessage;
                    // Completions are routed by task type. For example, a DecompressTask goes to
                    // RESMODIFY_ORDER_UPDATE and so to ResModifyOrderCtrl, while WWWLoadTask and
                    // FileLoadTask go to RESLOAD_ORDER_UPDATE. Any other type keeps this
                    // RESLOAD_ORDER_UPDATE default.
                    ushort taskfinishedID = MessageDef.RESLOAD_ORDER_UPDATE;
                    switch ((objecttaskmodify.value as TaskBase).type)
                    {
                        case TaskType.WWWLoadTask: taskfinishedID = MessageDef.RESLOAD_ORDER_UPDATE; break;
                        case TaskType.DecompressTask: taskfinishedID = MessageDef.RESMODIFY_ORDER_UPDATE; break;
                        case TaskType.FileLoadTask: taskfinishedID = MessageDef.RESLOAD_ORDER_UPDATE; break;
                    }

                    // The same task object is forwarded, so the order controller can read its
                    // CreatorID, resid and next.
                    ObjectMessage message = new ObjectMessage(taskfinishedID, objecttaskmodify.value);
                    SendMsg(message);
                }break;

             //捕获资源文件报错
            case MessageDef.RESOURCETASK_ERROR:
                {
                    ObjectMessage errormsg = msg as ObjectMessage;
                   // The exception carries both the original message and its payload in
                   // errorentry.
                   MessageException resourceExc = new MessageException();
                   resourceExc.errorentry = new ErrorHandleEntry();
                   resourceExc.errorentry.errormsg = msg;
                   resourceExc.errorentry.info = errormsg.value;
                    

                    // The exception leaves HandleMessage, so this case returns no value and the
                    // error propagates to whatever code dispatched the message.
                    throw resourceExc;

                }
            case MessageDef.RESOURCETASK_DISPOSE_ALL:
                {
                    // Both order controllers send this before clearing their own tables.
                    StopAll();
                } break;
        }

        return true;
    }

    void ss(string tag, Action<SpriteAtlas> a)
    {
        Debug.LogWarning("SpriteAtlas name = " + tag);

    }
   
}
