// Stand-in for xLua's LuaTable and LuaFunction: C# handles on a Lua table and a Lua function of a
// LuaEnv (MoonSharp's Table and Closure), converting values each way as the LuaEnv does.
using System;
using MoonSharp.Interpreter;

namespace XLua
{
	public class LuaTable : IDisposable
	{
		readonly LuaEnv env;
		internal readonly Table table;

		internal LuaTable(LuaEnv env, Table table)
		{
			this.env = env;
			this.table = table;
		}

		public void Set<TKey, TValue>(TKey key, TValue value)
		{
			table.Set(env.ToLua(key), env.ToLua(value));
		}

		public T Get<T>(string key)
		{
			return (T)env.ToCSharp1(table.Get(key));
		}

		public void SetMetaTable(LuaTable metaTable)
		{
			table.MetaTable = metaTable.table;
		}

		/// <summary>xLua drops its reference here; the table lives on while Lua still holds it.</summary>
		public void Dispose()
		{
		}
	}

	public class LuaFunction
	{
		readonly LuaEnv env;
		internal readonly Closure closure;

		internal LuaFunction(LuaEnv env, Closure closure)
		{
			this.env = env;
			this.closure = closure;
		}

		public object[] Call(params object[] args)
		{
			return env.Run(() => closure.Call(Array.ConvertAll(args, env.ToLua)));
		}
	}
}
