/*
 * Fires its event once a countdown of delay seconds, run in Update, reaches zero. Send keeps a
 * countdown that is already running, while Resend restarts it. With delay 2, a Send at 0 s and
 * another at 1.5 s fire at 2 s, but a Resend at 1.5 s fires at 3.5 s.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DalvoRia
{
	[AddComponentMenu("DalvoRia/Messenger/DelayEvent")]
	public class EzDelayEvent : MonoBehaviour
	{
		[SerializeField]
		protected float delay = 0;
		public float Delay
		{
			get {return delay;}
			set {delay = value;}
		}

		private bool delaying = false;
		private float remaining = 0;

		[SerializeField]
		protected UnityEvent onEvent = new UnityEvent();
		public UnityEvent OnEvent
		{
			get {return onEvent;}
		}

		[ContextMenu("Resend")]
		public void Resend()
		{
			remaining = delay;
			delaying = true;
		}

		[ContextMenu("Send")]
		public void Send()
		{
			if(remaining <= 0)
				remaining = delay;

			delaying = true;
		}

		[ContextMenu("Cancel")]
		public void Cancel()
		{
			remaining = delay;
			delaying = false;
		}

		[ContextMenu("Invoke")]
		public void Invoke()
		{
			remaining = delay;
			delaying = false;

			onEvent.Invoke();
		}

		private void Update()
		{
			if(delaying)
			{
				remaining -= Time.deltaTime;
				if(remaining <= 0)
				{
					remaining = delay;
					delaying = false;
					onEvent.Invoke();
				}
			}
		}
	}
}
