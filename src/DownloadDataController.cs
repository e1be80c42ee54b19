/*
 * Keeps two registries keyed by creator ID: orderTree maps each ID to a chain of orders linked
 * through next, and tasks maps each ID to a chain of download tasks kept in ascending Priority.
 * Orders are appended at the tail, tasks inserted by priority, and either can be unlinked singly;
 * unregistering any order also drops the task chain under its creator ID. deleteAlldata drains
 * every order chain.
 */
using System.Collections.Generic;
using UnityEngine;
using ObdaZa;

public class DownloadDataController : DataControllerBase {

    public Dictionary<string, OrderBase> orderTree = new Dictionary<string, OrderBase>();
    protected Dictionary<string, TaskBase> tasks = new Dictionary<string, TaskBase>();
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


    //登记order
    public void RegisterOrder(OrderBase order)
    {
        if (order == null)
        {
            return;
        }
        if (!orderTree.ContainsKey(order.CreatorID))
        {
            orderTree.Add(order.CreatorID, order);
            return;
        }

        // A further order with a known CreatorID is appended at the tail, so each chain keeps
        // registration order.
        OrderBase root = orderTree[order.CreatorID];
        while (root.next != null)
        {
            root = root.next;
        }

        root.next = order;
    }


    // 为任务添加下载任务(下载任务按优先级排序)
    public void RegisterDownTask(string id, TaskBase task)
    {
        if (task == null)
        {
            Debug.LogError("add node = null");
            return;
        }

        if (!tasks.ContainsKey(id))
        {
            tasks.Add(id, task);
            return;
        }
        // A task with lower priority than the head becomes the head; otherwise it goes after the
        // last task whose priority is less than or equal to its own. Example: chain 1,3,5 plus a
        // new 3 gives 1,3,3(new),5; a new 0 gives 0,1,3,5.
        TaskBase taskroot = tasks[id];
        if (taskroot.Priority > task.Priority)
        {
            task.next = taskroot;
            tasks[id] = task;
            return;
        }
       
        while (taskroot.next != null && taskroot.next.Priority <= task.Priority)
        {
            taskroot = taskroot.next;
        }
        // The rest of the chain is linked behind the new task before it is attached, so the tail
        // is kept.
        if(taskroot.next != null)
        {
            task.next = taskroot.next;
        }
       
        taskroot.next = task;
    }

    //取消登记order
    public void UnRegisterOrder(OrderBase order)
    {
        if (order == null)
        {
            Debug.LogError("UnRegister DownloadInfo = null");
            return;
        }

        if (!orderTree.ContainsKey(order.CreatorID))
        {
            Debug.LogError("The DownloadInfo already has been UnRegister");
            return;
        }

        //取消任务树内数据
        if (tasks.ContainsKey(order.CreatorID))
        {
            // The whole task chain goes whenever any of this creator's orders is unregistered, not
            // only the head.
            TaskBase taskBase = tasks[order.CreatorID];
            if (taskBase.next != null)
            {
                taskBase.next = null;
            }
            taskBase = null;
            tasks.Remove(order.CreatorID);
        }

        OrderBase root = orderTree[order.CreatorID];
        // Removing the head promotes its successor, or removes the key when it was the only order.
        if (root == order)
        {
            if (root.next == null)
            {
                orderTree.Remove(order.CreatorID);
                order = null;
            }
            else
            {
                orderTree[order.CreatorID] = root.next;
                root.next = null;
            }
            
            return;
        }

        // Walks to the node before order; if order isn't in the chain the loop stops at the tail
        // and nothing changes.
        while (root.next != null && root.next != order)
        {
            root = root.next;
        }

        if(root.next != null)
        {
            root.next = order.next;
            order.next = null;
        }
        else
        {
            root.next = null;
        }
       
    }

    // 取消为任务添加下载任务
    public void UnRegisterDownTask(string id, TaskBase task)
    {
        if (task == null)
        {
            Debug.LogError("add node = null");
            return;
        }

        if (!tasks.ContainsKey(id))
        {
            Debug.LogError("tasks not contains this id = " + id);
            return;
        }
        // Same unlink scheme as UnRegisterOrder: a head is replaced by its successor or its key
        // removed, elsewhere the predecessor skips the task.
        TaskBase taskroot = tasks[id];
        if (taskroot == task)
        {
            if (taskroot.next == null)
            {
                tasks.Remove(id);
                taskroot = null;
            }
            else
            {
                tasks[id] = taskroot.next;
                taskroot.next = null;
            }
            
            return;
        }
        while (taskroot.next != null && taskroot.next != task)
        {
            taskroot = taskroot.next;
        }
        if (taskroot.next != null)
        {
            TaskBase removedTask = taskroot.next;
            taskroot.next = taskroot.next.next;
            removedTask.next = null;
        }
        else
        {
            taskroot.next = null;
        }
    }

    public void deleteAlldata()
    {
        // Keys are copied first because UnRegisterOrder removes entries from orderTree during the
        // loop.
        List<string> keys = new List<string>(orderTree.Keys);
        for (ushort i = 0; i<keys.Count;i++)
        {
            string key = keys[i];
            // Each pass deletes and unlinks the current head, promoting the next order, until the
            // key is gone.
            while (orderTree.ContainsKey(key))
            {
                OrderBase head = orderTree[key];
                head.deleteself();
                UnRegisterOrder(head);
            }

        }
    }

}
