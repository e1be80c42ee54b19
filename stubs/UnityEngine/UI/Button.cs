// Stand-in for uGUI's Button, as data: its onClick event, which a click (from the host) invokes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : EventSystems.UIBehaviour
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
}
