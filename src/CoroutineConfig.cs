/*
 * Lists Unity's WaitForSeconds and WWW types in XLua's LuaCallCSharp configuration, so Lua code
 * can use them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public static class CoroutineConfig
{
	[LuaCallCSharp(GenFlag.No)]
	public static List<Type> LuaCallCSharp
	{
		get
		{
			return new List<Type>
			{
				typeof(WaitForSeconds),
				typeof(WWW)
			};
		}
	}
}
