/*
 * Invokes onMessage when an EzMessage call, such as one from EzMessageSender, carries exactly the
 * listen string.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DalvoRia
{
	public class EzMessageReceiver : MonoBehaviour
	{
		public string listen = "";
		public UnityEvent onMessage = new UnityEvent();

		[ContextMenu("Invoke")]
		public void Invoke()
		{
			onMessage.Invoke();
		}

		public void EzMessage(string message)
		{
			if(message.Equals(listen))
				onMessage.Invoke();
		}
	}
}
