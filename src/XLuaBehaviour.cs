/*
 * A scene object run by a Lua script. On Awake it registers with XluaHotfixCtrl (30009), which gives
 * it its own environment (self, _Global) and runs its script, or the sub-app's script of the same
 * name when one is loaded. Its injections are then set in that environment, and the script's
 * awake, start, update and ondestroy functions follow the behaviour's own; it unregisters (30010)
 * when destroyed.
 */
using ObdaZa;
using UnityEngine;
using XLua;

public class XLuaBehaviour : MonoBehaviour
{
	public TextAsset luaScript;

	public InjectionParam[] injections;

	public LuaTable scriptEnv;

	private LuaFunction luaStart;

	private LuaFunction luaUpdate;

	private LuaFunction luaOnDestroy;

	private void Awake()
	{
		RegisterScript();
	}

	public void RegisterScript()
	{
		HotfixManager.Instance.SendMsg(new ObjectMessage(30009, this));
		if (scriptEnv == null)
		{
			return;
		}
		foreach (InjectionParam injection in injections)
		{
			scriptEnv.Set(injection.name, injection.value);
		}
		luaStart = scriptEnv.Get<LuaFunction>("start");
		luaUpdate = scriptEnv.Get<LuaFunction>("update");
		luaOnDestroy = scriptEnv.Get<LuaFunction>("ondestroy");
		LuaFunction luaAwake = scriptEnv.Get<LuaFunction>("awake");
		if (luaAwake != null)
		{
			luaAwake.Call();
		}
	}

	private void Start()
	{
		if (luaStart != null)
		{
			luaStart.Call();
		}
	}

	private void Update()
	{
		if (luaUpdate != null)
		{
			luaUpdate.Call();
		}
	}

	private void OnDestroy()
	{
		if (luaOnDestroy != null)
		{
			luaOnDestroy.Call();
		}
		if (luaScript != null)
		{
			HotfixManager.Instance.SendMsg(new ObjectMessage(30010, this));
		}
		luaStart = luaUpdate = luaOnDestroy = null;
		scriptEnv = null;
	}
}
