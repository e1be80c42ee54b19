/*
 * Lets Lua wait on something and then get a callback: YieldAndCallback starts CoBody on this
 * component, which yields on the given object and then invokes the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
public class Coroutine_Runner : MonoBehaviour
{
	public void YieldAndCallback(object to_yield, Action callback)
	{
		StartCoroutine(CoBody(to_yield, callback));
	}

	private IEnumerator CoBody(object to_yield, Action callback)
	{
		if (to_yield is IEnumerator)
		{
			// A nested IEnumerator runs as its own coroutine, so the callback waits until it
			// completes; other objects, such as WaitForSeconds, are yielded directly.
			yield return StartCoroutine((IEnumerator)to_yield);
		}
		else
		{
			yield return to_yield;
		}
		if (callback != null)
		{
			callback();
		}
	}
}
