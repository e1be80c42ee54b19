/*
 * Runs actions later on the main thread for plain classes and UI code: delaySec calls an action after
 * some seconds. It lives on its own object, kept across scene loads, made on first use.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ObdaZa
{
	public class SenseBehaviourHandler : MonoBehaviour
	{
		static SenseBehaviourHandler instance;

		public static SenseBehaviourHandler Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject("SenseBehaviourHandler");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<SenseBehaviourHandler>();
				}
				return instance;
			}
		}

		public void delaySec(float seconds, Action action)
		{
			StartCoroutine(Delay(seconds, action));
		}

		IEnumerator Delay(float seconds, Action action)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}
	}
}
