// Stand-in for xLua's code-generation attributes: they mark the types and delegates xLua's
// generator writes glue for. MoonSharp reaches C# by reflection, so nothing reads them here.
using System;

namespace XLua
{
	public enum GenFlag
	{
		No = 0,
		GCOptimize = 1
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class LuaCallCSharpAttribute : Attribute
	{
		public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No) { Flag = flag; }
		public GenFlag Flag { get; private set; }
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class CSharpCallLuaAttribute : Attribute
	{
	}
}
