/*
 * Uses message as the method name itself and calls it without an argument on the target, or on
 * this object when none is set. Broadcast reaches children too.
 */
using UnityEngine;

namespace DalvoRia
{
	public class QuickMessenger : MonoBehaviour
	{
		public string message = "";
		public GameObject target;

		[ContextMenu("Send")]
		public void Send()
		{
			if(target)
				target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			else
				gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}

		[ContextMenu("Broadcast")]
		public void Broadcast()
		{
			if(target)
				target.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
			else
				gameObject.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);

		}
	}
}
