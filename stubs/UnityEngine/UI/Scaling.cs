// Stand-in for uGUI's CanvasScaler and Dropdown, kept as data: the scaler's width/height match that
// the app sets, and a dropdown's options and selected index with its change event; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class CanvasScaler : EventSystems.UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

		/// <summary>0 scales the canvas by the screen's width, 1 by its height.</summary>
		public float matchWidthOrHeight { get; set; }
	}

	public class Dropdown : Selectable
	{
		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		public class OptionData
		{
		}

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		int current;
		public int value
		{
			get { return current; }
			set
			{
				int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
