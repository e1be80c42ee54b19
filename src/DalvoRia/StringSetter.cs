/*
 * Hands a string value, set from outside (e.g. by a storyboard's "String Setter" node), on to the
 * listeners of onSet.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DalvoRia
{
	public class StringSetter : MonoBehaviour
	{
		[Serializable]
		public class SetEvent : UnityEvent<string>
		{
		}

		public SetEvent onSet = new SetEvent();

		public void Set(string value)
		{
			onSet.Invoke(value);
		}
	}
}
