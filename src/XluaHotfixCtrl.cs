/*
 * Holds a Lua environment and a name-keyed script table for XLuaBehaviour components, driven by
 * messages. Messages 30002 and SUBAPP_CTRL_FINISHXLUAB feed TextAssets into luaScripts through
 * Require; the latter loads them from the order's "xlua.bundle" AB info. Message 30009 runs a
 * behaviour's script in its own environment table, 30010 removes its entry, and 30004 clears the
 * table. The environment is created in Awake, ticked at most about once a second, and disposed on
 * destroy.
 */
using System.Collections.Generic;
using ObdaZa;
using UnityEngine;
using XLua;

public class XluaHotfixCtrl : HotfixControllerBase
{
	internal LuaEnv luaEnv;

	/// <summary>
	/// Static, so every instance shares one tick timer.
	/// </summary>
	internal static float lastGCTime;

	internal const float GCInterval = 1f;

	public Dictionary<string, TextAsset> luaScripts = new Dictionary<string, TextAsset>();

	private void Awake()
	{
		luaEnv = new LuaEnv();
		luaEnv.DoString("print(package.path)");
		msgids = new ushort[6] { 30001, 30004, 30002, MessageDef.SUBAPP_CTRL_FINISHXLUAB, 30009, 30010 };
		RegisterSelf(this, msgids);
		ConvertInstance();
	}

	public override bool HandleMessage(MessageBase msg)
	{
		switch (msg.msgID)
		{
		case 30001:
			break;
		case 30004:
			Dispose();
			break;
		case 30002:
		{
			TextAsset[] scripts = (msg as ObjectMessage).value as TextAsset[];
			Require(scripts);
			break;
		}
		case MessageDef.SUBAPP_CTRL_FINISHXLUAB:
		{
			List<InfoBase> needhandleRes = ((msg as ObjectMessage).value as OrderBase).needhandleRes;
			TextAsset[] scripts = null;
			for (int i = 0; i < needhandleRes.Count; i++)
			{
				XluaLoadInfo xluaLoadInfo = needhandleRes[i] as XluaLoadInfo;
				if (xluaLoadInfo.resname == "xlua.bundle" && xluaLoadInfo.type == InfoType.ABInfo)
				{
					scripts = xluaLoadInfo.load();
					break;
				}
			}
			Require(scripts);
			break;
		}
		case 30009:
		{
			ObjectMessage objectMessage2 = msg as ObjectMessage;
			RegisterScript(objectMessage2.value as XLuaBehaviour);
			break;
		}
		case 30010:
		{
			ObjectMessage objectMessage = msg as ObjectMessage;
			UnRegisterScript(objectMessage.value as XLuaBehaviour);
			break;
		}
		}
		return true;
	}

	public void Require(TextAsset[] scripts)
	{
		for (int i = 0; i < scripts.Length; i++)
		{
			// The key drops the last extension, so "main.lua" becomes "main". A name without a dot
			// makes Substring throw, and a later script with the same key replaces the earlier
			// one.
			string key = scripts[i].name.Substring(0, scripts[i].name.LastIndexOf('.'));
			luaScripts[key] = scripts[i];
		}
	}

	public void UnRegisterScript(XLuaBehaviour behaviour)
	{
		string key = behaviour.luaScript.name.Substring(0, behaviour.luaScript.name.LastIndexOf('.'));
		if (luaScripts.ContainsKey(key))
		{
			luaScripts.Remove(key);
		}
	}

	public void RegisterScript(XLuaBehaviour behaviour)
	{
		if (behaviour.luaScript == null)
		{
			Debug.LogError("luaScript is null ,invaild xluaBehaviour");
			return;
		}
		LuaTable scriptEnv = luaEnv.NewTable();
		LuaTable metaTable = luaEnv.NewTable();
		// With __index set to Global, the script reads globals through scriptEnv, while its own
		// assignments stay in scriptEnv.
		metaTable.Set("__index", luaEnv.Global);
		scriptEnv.SetMetaTable(metaTable);
		// Only this C# reference to the metatable is released; scriptEnv still holds the
		// metatable.
		metaTable.Dispose();
		scriptEnv.Set("self", behaviour);
		scriptEnv.Set("_Global", this);
		behaviour.scriptEnv = scriptEnv;
		string key = behaviour.luaScript.name.Substring(0, behaviour.luaScript.name.LastIndexOf('.'));
		// A script already cached under the key replaces the behaviour's own asset; otherwise the
		// behaviour's asset is cached.
		if (luaScripts.ContainsKey(key))
		{
			behaviour.luaScript = luaScripts[key];
		}
		else
		{
			luaScripts[key] = behaviour.luaScript;
		}
		// The script runs as a chunk named "LuaBehaviour", with scriptEnv as its environment.
		luaEnv.DoString(behaviour.luaScript.text, "LuaBehaviour", scriptEnv);
	}

	public void Dispose()
	{
		List<TextAsset> list = new List<TextAsset>();
		foreach (KeyValuePair<string, TextAsset> luaScript in luaScripts)
		{
			list.Add(luaScript.Value);
		}
		// Only the script table is emptied; luaEnv stays alive until OnDestroy.
		luaScripts.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			list[i] = null;
		}
		list = null;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (luaEnv != null)
		{
			luaEnv.Dispose();
			luaEnv = null;
		}
	}

	private void Update()
	{
		// For example, with lastGCTime 3.2 and Time.time 4.3, the gap of 1.1 exceeds GCInterval,
		// so Tick runs.
		if (Time.time - lastGCTime > GCInterval)
		{
			luaEnv.Tick();
			lastGCTime = Time.time;
		}
	}
}
