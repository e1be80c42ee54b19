/*
 * Exposes Unity's Start, OnEnable and OnDisable callbacks as inspector events. On the first
 * activation Unity calls OnEnable before Start, so onEnableEvent fires first. Start runs once,
 * while the enable and disable events repeat each time the component or object toggles.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DalvoRia
{
	[AddComponentMenu("DalvoRia/Messenger/RuntimeEvents")]
	public class EzRuntimeEvents : MonoBehaviour
	{

		[SerializeField]
		protected UnityEvent startEvent = new UnityEvent();
		public UnityEvent StartEvent
		{
			get {return startEvent;}
		}


		[SerializeField]
		protected UnityEvent onEnableEvent = new UnityEvent();
		public UnityEvent OnEnableEvent
		{
			get {return onEnableEvent;}
		}


		[SerializeField]
		protected UnityEvent onDisableEvent = new UnityEvent();
		public UnityEvent OnDisableEvent
		{
			get {return onDisableEvent;}
		}

		private void Start()
		{
			startEvent.Invoke();
		}
		private void OnEnable()
		{
			onEnableEvent.Invoke();
		}
		private void OnDisable()
		{
			onDisableEvent.Invoke();
		}
	}
}
