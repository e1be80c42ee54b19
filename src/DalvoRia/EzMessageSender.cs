/*
 * Calls EzMessage with the message string on the target, or on this object when no target is set.
 * Broadcast also reaches children, and neither call errors when nothing receives it.
 */
using UnityEngine;

namespace DalvoRia
{
	public class EzMessageSender : MonoBehaviour
	{
		public string message = "";
		public GameObject target;

		[ContextMenu("Send")]
		public void Send()
		{
			if(target)
				target.SendMessage("EzMessage", message, SendMessageOptions.DontRequireReceiver);
			else
				gameObject.SendMessage("EzMessage", message, SendMessageOptions.DontRequireReceiver);
		}

		[ContextMenu("Broadcast")]
		public void Broadcast()
		{
			if(target)
				target.BroadcastMessage("EzMessage", message, SendMessageOptions.DontRequireReceiver);
			else
				gameObject.BroadcastMessage("EzMessage", message, SendMessageOptions.DontRequireReceiver);

		}
	}
}
