/*
 * Hands a bool value, set from outside (e.g. by a storyboard's "Bool Setter" node), on to the
 * listeners of onSet.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DalvoRia
{
	public class BoolSetter : MonoBehaviour
	{
		[Serializable]
		public class SetEvent : UnityEvent<bool>
		{
		}

		public SetEvent onSet = new SetEvent();

		public void Set(bool value)
		{
			onSet.Invoke(value);
		}
	}
}
