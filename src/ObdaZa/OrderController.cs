/*
 * Keeps two registries. orderTree maps each creator id to the head of a singly linked chain of
 * that creator's orders, kept in registration order. tasks maps an id to a chain of tasks sorted
 * by ascending Priority. Unregistering splices one node out of its chain. It removes the whole key
 * instead when asked to dispose or when the node was the last one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObdaZa
{
	public class OrderController:DataControllerBase
	{

		public Dictionary<string,OrderBase> orderTree = new Dictionary<string,OrderBase>();
		protected Dictionary<long,TaskBase> tasks = new Dictionary<long,TaskBase>();

		public void RegisterOrder(OrderBase order){

			if (order == null)
				return;

			// A new creator's order becomes the head; later orders are appended at the tail.
			if (!orderTree.ContainsKey(order.CreatorID)) {			
				orderTree.Add(order.CreatorID, order);
			} else {
				var last = orderTree[order.CreatorID];
				while (last.next != null) {
					last = last.next;
				}
				last.next = order;

			}
		}

		public void RegisterTask(long id,TaskBase task){

			if (task == null) {
				Debug.LogError ("add node = null");
				return;
			}

			if (tasks.ContainsKey (id)) {

				TaskBase temp = tasks [id];

				// Example with chain priorities 1, 3, 5: a new 0 becomes the head. A new 3 walks
				// past the existing 1 and 3 and lands before 5, so equal priorities keep insertion
				// order.
				if (temp.Priority > task.Priority) {
					task.next = temp;				
					tasks [id] = task;
				} else {

					while (temp.next != null && temp.next.Priority <= task.Priority) {
						temp = temp.next;
					}

					if (temp.next != null)
						task.next = temp.next;
					temp.next = task;
				}

			} else {
				tasks.Add (id, task);
			}
		}





		public void UnRegisterOrder(OrderBase order,bool dispose=false){
			if (order == null) {
				Debug.LogError ("UnRegister order = null");
				return;
			}

			if (!orderTree.ContainsKey (order.CreatorID)) {
				Debug.LogError ("The ordertrees not has this ordercreatorid = " + order.CreatorID + ",id = " + order.id);
				return;
			}

			// Removes the order's saved PlayerPrefs entry keyed by its tag, even when the order is
			// later not found in its chain.
			PlayerPrefs.DeleteKey (order.tag);



			// Drops the entire task chain stored under the order's id.
			if (tasks.ContainsKey (order.id)) {
				tasks.Remove (order.id);
			}

			OrderBase temp = orderTree [order.CreatorID];

			// Dispose removes the creator's whole chain, not just this order.
			if (dispose) {
				orderTree.Remove (order.CreatorID);
				return;
			} else {
				if (temp == order) {
					if (temp.next == null) {
						orderTree.Remove (order.CreatorID);
						temp = null;
					} else {
						orderTree [order.CreatorID] = temp.next;
						temp = null;
					}
				} else {
					while (temp.next != null && temp.next != order) {
						temp = temp.next;
					}
					if (temp.next != null) {
						temp.next = order.next;
						order = null;					
					} else {
						Debug.LogError ("The ordertrees not has this order=" + order.CreatorID + "," + order.id);	
					}
				}
			}
		}

		public void UnRegisterTask(long id,TaskBase task){
			if (task == null) {
				Debug.LogError ("UnRegisterTask task = null id="+id);
				return;
			}

			if (!tasks.ContainsKey (id)) {
				Debug.LogError ("tasks not contains this idid=" + id + " creatorid=" + task.CreatorID + " tag=" + task.tag);
				return;
			}

			TaskBase temp = tasks [id];
			if (temp == task) {
				if (temp.next == null) {
					tasks.Remove (id);
				} else {
					tasks [id] = temp.next;
					temp = null;

				}
			} else {
				while (temp.next != null && temp.next != task) {
					temp = temp.next;
				}
				if (temp.next != null) {
					temp.next = task.next;
					task = null;
				} else {
					Debug.LogError("tasks not contains this idid="+id+" creatorid="+task.CreatorID+" tag="+task.tag);
				}
			}
		}




		public void deleteAlldata()
		{
			// The keys are copied first because UnRegisterOrder removes entries from orderTree
			// while the loop runs.
			var keys = new List<string> (orderTree.Keys);

			for (ushort i = 0; i < keys.Count; i++) {
				var key = keys [i];
				// deleteself runs only on each chain's head; dispose then drops the whole chain.
				orderTree [key].deleteself ();
				UnRegisterOrder (orderTree [key],true);

			}
		}

	}
}
