/*
 * Exposes one inspector event, fired by Invoke or the context menu.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DalvoRia
{
	public class QuickEvent : MonoBehaviour
	{
		public UnityEvent onEvent = new UnityEvent();

		[ContextMenu("Invoke")]
		public void Invoke()
		{
			onEvent.Invoke();
		}
	}
}
