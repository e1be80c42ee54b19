/*
 * Base for components that drive the resource runners held by ResourceManager, in the same way the
 * download controller drives downloaders. It tracks the message ids it registered and unregisters
 * them on destroy. Task calls become ResHandlerTranID transitions on runners looked up by the
 * task's runnerid.
 */
using System.Linq;
using UnityEngine;

namespace ObdaZa
{
    public class ResourceController:MonobehaviorListener
    {
        public ushort[] msgids;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void RegisterSelf(IMessageListener listener, params ushort[] msgids)
        {
            this.msgids = this.msgids.Union(msgids).ToArray();
            ResourceManager.Instance.RegisterMessage(listener,msgids);

        }

        public void UnRegisterSelf(IMessageListener listener, params ushort[] msgids)
        {
            this.msgids = this.msgids.Except(msgids).ToArray();
            ResourceManager.Instance.UnRegisterMessage(listener,msgids);

        }

        public void SendMsg(MessageBase msg)
        {
            ResourceManager.Instance.SendMsg(msg);

        }

        /// <summary>
        /// Takes any TaskBase, so TaskRunnerFactory picks the runner type; the i &lt; 1 bound means
        /// only the first task of a chain is created.
        /// </summary>
        public void CreateTask(TaskBase task)
        {
            TaskBase t = task;

            for (int i = 0; t != null && i < 1; i++)
            {
                TaskRunner runner = TaskRunnerFactory.Create(t);
                Debug.Log("create TaskRunner" + runner.id);
                t = t.next as ResTask;
            }
        }

        public void PauseTask(ResTask task)
        {
            ResTask t = task;

            for (int i = 0; t != null && i < 1; i++)
            {
                // GetRunner logs and returns null for unknown ids, and the null-conditional call
                // then skips the transition.
                ResourceManager.Instance.GetRunner(t.runnerid)?.ChangeState(ResHandlerTranID.pause);
                t = t.next as ResTask;
            }
        }

        public void StartTask(ResTask task)
        {
            ResTask t = task;

            for (int i = 0; t != null && i < 1; i++)
            {
                ResTaskRunner runner = ResourceManager.Instance.GetRunner(t.runnerid);

                Debug.Log("start taskRunner id"+t.CreatorID);

                runner?.ChangeState(ResHandlerTranID.start);
                t = t.next as ResTask;
            }
        }

        public void StopTask(ResTask task)
        {

            ResTask t = task;

            for (int i = 0; t != null && i < 1; i++)
            {
                ResourceManager.Instance.GetRunner(t.runnerid)?.ChangeState(ResHandlerTranID.stop);
                t = t.next as ResTask;
            }
        }

        public void StopAll()
        {
            // Sends destory to every registered runner, including runners started by other
            // controllers.
            ResourceManager.Instance.DestoryAllRunner();
        }

        /// <summary>
        /// Drops the listener registrations still held in msgids when the component is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (msgids != null)
            {
                UnRegisterSelf(this, msgids);
            }
        }


    }
}
