/*
 * Hands a Transform value, set from outside (e.g. by a storyboard's "Transform Setter" node), on to the
 * listeners of onSet.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DalvoRia
{
	public class TransformSetter : MonoBehaviour
	{
		[Serializable]
		public class SetEvent : UnityEvent<Transform>
		{
		}

		public SetEvent onSet = new SetEvent();

		public void Set(Transform value)
		{
			onSet.Invoke(value);
		}
	}
}
