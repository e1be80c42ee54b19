// Stand-in for xLua's LuaEnv (the Lua virtual machine), handing the Lua work on to MoonSharp, a Lua
// interpreter written in C#. print goes to Debug.Log ("LUA: ..."); require looks through the
// AddLoader callbacks first and then package.path (seeded "./?.lua"); C# objects reach Lua as
// userdata whose members scripts call with ':'; the global CS reaches every loaded type by its full
// name (CS.UnityEngine.GameObject.Find(...); a constructor is CS.X.__new(...)), typeof(CS.X) gives
// its System.Type, and a Lua function passes where a C# member takes a delegate that returns nothing
// (Action, UnityAction, UnityAction<T>, ...). Lua and C# errors surface as LuaException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using MoonSharp.Interpreter.Interop.RegistrationPolicies;
using MoonSharp.Interpreter.Loaders;

namespace XLua
{
	public delegate byte[] CustomLoader(ref string filepath);

	public class LuaException : Exception
	{
		public LuaException(string message) : base(message) { }
	}

	public class LuaEnv : IDisposable
	{
		internal Script script;
		readonly List<CustomLoader> loaders = new List<CustomLoader>();

		static LuaEnv()
		{
			// MoonSharp, finding UnityEngine types, looks for its script assets in Unity's own assembly
			// and prints that there is none; its loader is replaced below, so that line is not shown.
			TextWriter console = Console.Out;
			Console.SetOut(TextWriter.Null);
			try { Script.WarmUp(); } finally { Console.SetOut(console); }
			UserData.RegistrationPolicy = new Registration();
		}

		// MoonSharp's automatic registration of a type, which also lets a Lua function pass where one of
		// the type's methods takes a delegate that returns nothing: the delegate calls the function
		// with its arguments, as xLua makes it.
		class Registration : AutomaticRegistrationPolicy, IRegistrationPolicy
		{
			public new IUserDataDescriptor HandleRegistration(IUserDataDescriptor newDescriptor, IUserDataDescriptor oldDescriptor)
			{
				var delegates = newDescriptor.Type.GetMethods().SelectMany(m => m.GetParameters()).Select(p => p.ParameterType)
					.Where(t => typeof(Delegate).IsAssignableFrom(t) && t.GetMethod("Invoke").ReturnType == typeof(void));
				foreach (Type type in delegates.Distinct())
					Script.GlobalOptions.CustomConverters.SetScriptToClrCustomConversion(DataType.Function, type, v => Delegate(type, v.Function));
				return base.HandleRegistration(newDescriptor, oldDescriptor);
			}

			static Delegate Delegate(Type type, Closure function)
			{
				var args = type.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
				var call = Expression.Call(Expression.Constant(function), typeof(Closure).GetMethod("Call", new[] { typeof(object[]) }),
					Expression.NewArrayInit(typeof(object), args.Select(a => Expression.Convert(a, typeof(object)))));
				return Expression.Lambda(type, call, args).Compile();
			}
		}

		public LuaEnv()
		{
			script = new Script(CoreModules.Preset_Complete);
			script.Options.DebugPrint = text => UnityEngine.Debug.Log("LUA: " + text);
			script.Options.ScriptLoader = new Loader(this);
			script.Globals.Get("package").Table["path"] = "./?.lua";
			script.Globals["CS"] = Namespace("");
			script.Globals["typeof"] = DynValue.NewCallback((c, a) =>
				DynValue.FromObject(script, a[0].UserData.Descriptor.Type));
			Global = new LuaTable(this, script.Globals);
		}

		public LuaTable Global { get; private set; }

		public void AddLoader(CustomLoader loader)
		{
			loaders.Add(loader);
		}

		public object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
		{
			return Run(() => script.DoString(chunk, env == null ? null : env.table, chunkName));
		}

		internal object[] Run(Func<DynValue> call)
		{
			try
			{
				return ToCSharp(call());
			}
			catch (InterpreterException e)
			{
				throw new LuaException(e.DecoratedMessage ?? e.Message);
			}
			catch (Exception e) when (!(e is LuaException))
			{
				throw new LuaException("c# exception:" + e);
			}
		}

		public LuaTable NewTable()
		{
			return new LuaTable(this, new Table(script));
		}

		/// <summary>xLua frees here the Lua references C# has let go; MoonSharp's objects are the CLR's to collect.</summary>
		public void Tick()
		{
		}

		public void Dispose()
		{
			script = null;
			Global = null;
		}

		internal object[] ToCSharp(DynValue results)
		{
			if (results.Type == DataType.Tuple)
				return Array.ConvertAll(results.Tuple, ToCSharp1);
			return results.IsVoid() ? new object[0] : new[] { ToCSharp1(results) };
		}

		internal object ToCSharp1(DynValue v)
		{
			switch (v.Type)
			{
				case DataType.Table: return new LuaTable(this, v.Table);
				case DataType.Function: return new LuaFunction(this, v.Function);
				case DataType.UserData: return v.UserData.Object;
				default: return v.ToObject();
			}
		}

		internal DynValue ToLua(object o)
		{
			if (o is LuaTable) return DynValue.NewTable(((LuaTable)o).table);
			if (o is LuaFunction) return DynValue.NewClosure(((LuaFunction)o).closure);
			return DynValue.FromObject(script, o);
		}

		// A table whose missing keys name a type (static userdata) or a deeper namespace, kept once found.
		DynValue Namespace(string prefix)
		{
			var table = new Table(script);
			table.MetaTable = new Table(script);
			table.MetaTable["__index"] = DynValue.NewCallback((c, a) =>
			{
				string name = prefix + a[1].CastToString();
				Type type = null;
				foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
					if ((type = assembly.GetType(name, false)) != null) break;
				if (type != null && !UserData.IsTypeRegistered(type)) UserData.RegisterType(type, Descriptor(type));
				DynValue value = type != null ? UserData.CreateStatic(type) : Namespace(name + ".");
				table.Set(a[1], value);
				return value;
			});
			return DynValue.NewTable(table);
		}

		// A type's members with the static ones of its base types (as xLua reaches them, e.g. a
		// singleton base's Instance), which MoonSharp's own description leaves out.
		static IUserDataDescriptor Descriptor(Type type)
		{
			var descriptors = new List<IUserDataDescriptor>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				descriptors.Add(new StandardUserDataDescriptor(t, InteropAccessMode.Default));
			return new CompositeUserDataDescriptor(descriptors, type);
		}

		// require's search: the custom loaders, then each "?" pattern of package.path.
		class Loader : IScriptLoader
		{
			readonly LuaEnv env;
			readonly Dictionary<string, byte[]> loaded = new Dictionary<string, byte[]>();

			public Loader(LuaEnv env) { this.env = env; }

			public string ResolveModuleName(string modname, Table globalContext)
			{
				foreach (var loader in env.loaders)
				{
					string file = modname;
					byte[] bytes = loader(ref file);
					if (bytes == null) continue;
					loaded[file] = bytes;
					return file;
				}
				DynValue path = env.script.Globals.Get("package").Table.Get("path");
				if (path.Type != DataType.String) return null;
				foreach (string pattern in path.String.Split(';'))
				{
					string file = pattern.Replace("?", modname.Replace('.', '/'));
					if (pattern.Contains("?") && File.Exists(file)) return file;
				}
				return null;
			}

			public object LoadFile(string file, Table globalContext)
			{
				byte[] bytes;
				if (!loaded.TryGetValue(file, out bytes)) bytes = File.ReadAllBytes(file);
				loaded.Remove(file);
				return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
			}

			public string ResolveFileName(string filename, Table globalContext) { return filename; }
		}
	}
}
