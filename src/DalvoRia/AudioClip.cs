/*
 * Declares serializable concrete UnityEvent types so that events carrying a GameObject, AudioClip,
 * Texture, Transform or primitive argument can appear in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;


namespace DalvoRia
{
	[Serializable]
	public class GameObjectEvent : UnityEvent<GameObject>
	{
	}
	[Serializable]
	public class AudioClipEvent : UnityEvent<AudioClip>
	{
	}

	[Serializable]
	public class BoolEvent : UnityEvent<Boolean>
	{
	}
	[Serializable]
	public class DoubleEvent : UnityEvent<Double>
	{
	}
	[Serializable]
	public class FloatEvent : UnityEvent<Single>
	{
	}
	[Serializable]
	public class IntEvent : UnityEvent<Int32>
	{
	}
	[Serializable]
	public class StringEvent : UnityEvent<String>
	{
	}


	[Serializable]
	public class TextureEvent : UnityEvent<Texture>
	{
	}


	[Serializable]
	public class TransformEvent : UnityEvent<Transform>
	{
	}


	/// <summary>
	/// Inside the DalvoRia namespace this class takes precedence over
	/// UnityEngine.Events.UnityEvent, so fields there declared as UnityEvent use this type.
	/// </summary>
	[Serializable]
	public class UnityEvent : UnityEngine.Events.UnityEvent
	{
	}
}
