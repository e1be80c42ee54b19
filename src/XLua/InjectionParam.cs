/*
 * One injection of an XLuaBehaviour: an object of the scene handed to its Lua script under a name.
 */
using System;
using UnityEngine;

namespace XLua
{
	[Serializable]
	public class InjectionParam
	{
		public string name;
		public GameObject value;
	}
}
