// Stand-in for uGUI's controls (Selectable, Button, Toggle and its group, Slider, InputField) and images (Image,
// RawImage), kept as data with their events; the host's click and type commands drive them.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : EventSystems.UIBehaviour
	{
		public bool interactable { get; set; } = true;

		/// <summary>Interactable, and no CanvasGroup above it (up to one that ignores its parents) forbids it.</summary>
		public bool IsInteractable()
		{
			if (!interactable) return false;
			foreach (var group in GetComponentsInParent<CanvasGroup>()) {
				if (!group.interactable) return false;
				if (group.ignoreParentGroups) break;
			}
			return true;
		}
	}

	public class Button : Selectable, EventSystems.ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		/// <summary>An input module's submit (the VR cursor's) clicks the button while it is active and interactable.</summary>
		public void OnSubmit(EventSystems.BaseEventData eventData)
		{
			if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
		}
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on;
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (value && group != null) group.TurnOthersOff(this);
				onValueChanged.Invoke(value);
			}
		}
		ToggleGroup inGroup;
		/// <summary>The group of tabs it belongs to: one on at a time.</summary>
		public ToggleGroup group
		{
			get { return inGroup; }
			set { if (inGroup != null) inGroup.toggles.Remove(this); inGroup = value; if (value != null) value.toggles.Add(this); }
		}
	}

	public class ToggleGroup : EventSystems.UIBehaviour
	{
		internal readonly System.Collections.Generic.List<Toggle> toggles = new System.Collections.Generic.List<Toggle>();

		internal void TurnOthersOff(Toggle on)
		{
			foreach (var toggle in toggles.ToArray())
				if (toggle != on) toggle.isOn = false;
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		float current;
		public float value
		{
			get { return current; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		string current = "";
		public string text
		{
			get { return current; }
			set
			{
				string v = value ?? "";
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public partial class Image : MaskableGraphic
	{
		public float fillAmount { get; set; } = 1f;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}
}

namespace UnityEngine
{
	/// <summary>A UI group's fade and input switches (uGUI's CanvasGroup).</summary>
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
}
