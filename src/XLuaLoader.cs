/*
 * Hosts one Lua environment that loads its entry script from in-memory TextAssets, plus a shared
 * key-value store and a helper that returns to a scene. Instance finds a GameObject named
 * XLuaLoader or instantiates a prefab. require creates the LuaEnv and installs a loader that
 * serves luaScripts by module name. It then adds the directory of Path to package.path, exposes
 * this component to Lua as the global loader, and requires the file named by Path. loadfinish
 * raises initSuccess, Update ticks the environment every frame, and OnDestroy disposes it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ObdaZa;
using UnityEngine;
using UnityEngine.Events;
using XLua;

public class XLuaLoader : MonoBehaviour
{
	protected enum RootPath
	{
		DataPath = 0,
		StreamingAssetsPath = 1,
		PersistentDataPath = 2,
		TemporaryCachePath = 3,
		Custom = 4
	}

	private static XLuaLoader instance = null;

	private static readonly object obj = new object();

	public Dictionary<string, TextAsset> luaScripts = new Dictionary<string, TextAsset>();

	private Dictionary<string, object> GlobalDatas = new Dictionary<string, object>();

	[SerializeField]
	protected RootPath rootPath = RootPath.Custom;

	[SerializeField]
	protected string path = ".xml";

	public UnityEvent initSuccess;

	public UnityEvent initFailed;

	internal LuaEnv luaEnv;

	public bool initialized;

	public static XLuaLoader Instance
	{
		get
		{
			// Only the creation is locked; once instance is set, the lock is skipped.
			if (null == instance)
			{
				lock (obj)
				{
					GameObject gameObject = GameObject.Find("XLuaLoader");
					// The bool cast uses Unity's check for whether the object still exists.
					if ((bool)gameObject)
					{
						instance = gameObject.GetComponent<XLuaLoader>();
					}
					if (!instance)
					{
						instance = Object.Instantiate(Resources.Load<XLuaLoader>("Prefabs/controllers/hotfix/XluaLoader"));
					}
				}
			}
			return instance;
		}
	}

	public string Path
	{
		get
		{
			// For example, StreamingAssetsPath with path "lua/main.lua" gives the streaming assets
			// folder plus "/lua/main.lua"; Custom uses path as it is.
			string result = "";
			switch (rootPath)
			{
			case RootPath.DataPath:
				result = Application.dataPath + "/" + path;
				break;
			case RootPath.StreamingAssetsPath:
				result = Application.streamingAssetsPath + "/" + path;
				break;
			case RootPath.PersistentDataPath:
				result = Application.persistentDataPath + "/" + path;
				break;
			case RootPath.TemporaryCachePath:
				result = Application.temporaryCachePath + "/" + path;
				break;
			case RootPath.Custom:
				result = path;
				break;
			}
			return result;
		}
		set
		{
			// The setter switches to Custom, so the assigned value is used verbatim.
			rootPath = RootPath.Custom;
			path = value;
		}
	}

	private void Awake()
	{
	}

	private void Start()
	{
	}

	public void require()
	{
		// require cannot run again while an environment exists; Dispose must run first, otherwise
		// initFailed is raised.
		if (luaEnv != null)
		{
			Debug.LogWarning("Xlua库未被释放，不能重新加载");
			initFailed.Invoke();
			return;
		}
		try
		{
			luaEnv = new LuaEnv();
			// Returning null for an unknown name lets require keep searching the other loaders and
			// package.path.
			luaEnv.AddLoader((ref string filename) => (luaScripts.ContainsKey(filename) ? luaScripts[filename].bytes : null));
			// Path must contain '/'. For example, "a/b/main.lua" adds "a/b/?.lua"; without a
			// slash, Substring throws, and that exception is not a LuaException.
			luaEnv.DoString("package.path=package.path ..';" + Path.Substring(0, Path.LastIndexOf('/')) + "/?.lua'");
			luaEnv.Global.Set("loader", this);
			// The module name is the file name without its extension, for example "main".
			luaEnv.DoString("require '" + System.IO.Path.GetFileNameWithoutExtension(Path) + "'");
		}
		catch (LuaException ex)
		{
			Debug.LogWarning(ex.StackTrace);
			Debug.LogWarning("Xlua库初始化失败");
			initFailed.Invoke();
		}
	}

	public void loadfinish()
	{
		initSuccess.Invoke();
	}

	public void Dispose()
	{
		List<TextAsset> list = new List<TextAsset>();
		foreach (KeyValuePair<string, TextAsset> luaScript in luaScripts)
		{
			list.Add(luaScript.Value);
		}
		// After Dispose the dictionary is null, so loading again needs luaScripts to be
		// reassigned.
		luaScripts = null;
		for (int i = 0; i < list.Count; i++)
		{
			list[i] = null;
		}
		list = null;
		if (luaEnv != null)
		{
			luaEnv.Dispose();
			luaEnv = null;
		}
	}

	public void SetData(string id, object value)
	{
		// Setting an existing id overwrites its value.
		if (GlobalDatas.ContainsKey(id))
		{
			GlobalDatas[id] = value;
		}
		else
		{
			GlobalDatas.Add(id, value);
		}
	}

	public object GetData(string id)
	{
		if (GlobalDatas.ContainsKey(id))
		{
			return GlobalDatas[id];
		}
		// A missing id logs an error and returns null instead of throwing.
		Debug.LogError("GlobalDatas not have this id   " + id);
		return null;
	}

	public void ReleseData(string id)
	{
		if (GlobalDatas.ContainsKey(id))
		{
			GlobalDatas[id] = null;
			GlobalDatas.Remove(id);
		}
		else
		{
			Debug.LogError("GlobalDatas not have this id   " + id);
		}
	}

	public void Back()
	{
		StartCoroutine(_back());
	}

	private IEnumerator _back()
	{
		SceneBean scene = new SceneBean("BrowserSceneugui", SceneType.inbulid);
		scene.forceScreenOrientation = true;
		try
		{
			// Any exception here, such as when no "free" object exists, skips the 0.5 s wait and
			// loads the scene at once.
			Transform arCamera = GameObject.Find("free").transform.Find("ARCamera");
			if (arCamera != null)
			{
				arCamera.parent = GameObject.Find("free").transform.parent;
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogWarning(ex);
			Singleton<ApplicationManager>.Instance.SendMsg(new ObjectMessage(SceneEvent.EVENT_LOAD, scene));
			yield break;
		}
		// When ARCamera has been reparented without error, the scene load waits 0.5 s.
		yield return new WaitForSeconds(0.5f);
		Singleton<ApplicationManager>.Instance.SendMsg(new ObjectMessage(SceneEvent.EVENT_LOAD, scene));
	}

	private void Update()
	{
		if (luaEnv != null)
		{
			luaEnv.Tick();
		}
	}

	private void OnDestroy()
	{
		Dispose();
	}
}
