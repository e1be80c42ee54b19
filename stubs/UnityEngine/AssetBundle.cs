// Stand-in for UnityEngine.AssetBundle in its plainest form: a bundle file is a zip archive
// (System.IO.Compression) of its named assets. Entries with a text asset's extension (.txt, .bytes,
// .json, ...) load as TextAssets named as Unity names them, the file name less its last extension
// ("main.lua.txt" is "main.lua"); entries ending in ".unity" are the scenes the bundle holds, each a
// list of its root objects' names, one a line ("!" before a name: the object starts inactive). While
// the bundle is loaded, SceneManager can load its scenes by name. Entries ending in ".prefab" are
// GameObjects, described in JSON (see Prefab below); a scene's root named as one of them is a copy of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		static readonly string[] TextExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

		Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			var bundle = new AssetBundle();
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
					foreach (var entry in zip.Entries)
					{
						if (entry.FullName.EndsWith("/")) continue;
						using (var stream = entry.Open())
						using (var copy = new MemoryStream())
						{
							stream.CopyTo(copy);
							bundle.entries[entry.FullName] = copy.ToArray();
						}
					}
			}
			catch (InvalidDataException)
			{
				Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
				return null;
			}
			foreach (var path in bundle.GetAllScenePaths())
			{
				string[] roots = new StreamReader(new MemoryStream(bundle.entries[path])).ReadToEnd().Split(new[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
				var prefabs = bundle.entries.Where(e => e.Key.EndsWith(".prefab")).ToDictionary(e => Path.GetFileNameWithoutExtension(e.Key), e => e.Value);
				Engine.Scenes[Path.GetFileNameWithoutExtension(path)] = () =>
				{
					foreach (var root in roots)
					{
						string name = root.TrimStart('!');
						GameObject go = prefabs.ContainsKey(name) ? Prefab(JObject.Parse(Encoding.UTF8.GetString(prefabs[name])), null) : new GameObject(name);
						go.SetActive(!root.StartsWith("!"));
						if (prefabs.ContainsKey(name)) Object.Instantiate(go).name = name;
					}
				};
			}
			return bundle;
		}

		public T[] LoadAllAssets<T>() where T : Object
		{
			return LoadAll(typeof(T)).Cast<T>().ToArray();
		}

		/// <summary>Loads every asset of the type at once; the request is done when returned.</summary>
		public AssetBundleRequest LoadAllAssetsAsync(Type type)
		{
			var request = new AssetBundleRequest(LoadAll(type));
			request.Finish();
			return request;
		}

		Object[] LoadAll(Type type)
		{
			var assets = new List<Object>();
			foreach (var e in entries)
			{
				string extension = Path.GetExtension(e.Key).ToLowerInvariant();
				if (TextExtensions.Contains(extension)) assets.Add(new TextAsset(Path.GetFileNameWithoutExtension(e.Key), e.Value));
				else if (extension == ".prefab") assets.Add(Prefab(JObject.Parse(Encoding.UTF8.GetString(e.Value)), null));
			}
			return assets.Where(type.IsInstanceOfType).ToArray();
		}

		// A prefab entry is JSON: {"name", "active", "position", "rotation" (Euler angles), "scale",
		// "components": [{"type": name, member: value, ...}], "children": [...]}. A component's members
		// are its fields or properties by name; a material is {"name", "shader"}, a text asset {"name", "text"}.
		static GameObject Prefab(JObject json, Transform parent)
		{
			var go = Engine.CreateAsset((string)json["name"] ?? "GameObject", parent);
			var t = go.transform;
			if (json["position"] != null) t.localPosition = json["position"].ToObject<Vector3>();
			if (json["rotation"] != null) t.localEulerAngles = json["rotation"].ToObject<Vector3>();
			if (json["scale"] != null) t.localScale = json["scale"].ToObject<Vector3>();
			foreach (JObject c in json["components"] ?? new JArray())
			{
				Type type = FindType((string)c["type"]);
				Component component = go.GetComponent(type) ?? go.AddComponent(type);
				foreach (var p in c.Properties())
					if (p.Name != "type") SetMember(component, p.Name, p.Value);
			}
			foreach (JObject child in json["children"] ?? new JArray()) Prefab(child, t);
			if (json["active"] != null) go.SetActive((bool)json["active"]);
			return go;
		}

		static Type FindType(string name)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = assembly.GetType(name) ?? assembly.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			throw new InvalidDataException("The prefab names an unknown component: " + name);
		}

		static void SetMember(Component c, string name, JToken value)
		{
			const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = c.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(c, Value(value, f.FieldType)); return; }
				PropertyInfo p = t.GetProperty(name, Any | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) { p.SetValue(c, Value(value, p.PropertyType), null); return; }
			}
			throw new InvalidDataException("The prefab sets an unknown member " + name + " of " + c.GetType().Name);
		}

		static object Value(JToken value, Type type)
		{
			if (type == typeof(Material)) return new Material(Shader.Find((string)value["shader"])) { name = (string)value["name"] ?? "" };
			if (type == typeof(Material[])) return value.Select(v => (Material)Value(v, typeof(Material))).ToArray();
			if (type == typeof(TextAsset)) return new TextAsset((string)value["name"], Encoding.UTF8.GetBytes((string)value["text"]));
			return value.ToObject(type);
		}


		public string[] GetAllScenePaths()
		{
			return entries.Keys.Where(k => k.EndsWith(".unity")).ToArray();
		}

		/// <summary>Frees the bundle's data; assets already loaded from it stay usable.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			foreach (var path in GetAllScenePaths()) Engine.Scenes.Remove(Path.GetFileNameWithoutExtension(path));
			entries.Clear();
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object[] assets) { allAssets = assets; }
		public Object[] allAssets { get; private set; }
	}
}
