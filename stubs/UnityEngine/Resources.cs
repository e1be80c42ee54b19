// Stand-in for UnityEngine.Resources and TextAsset: the objects the host registers by path, and
// text assets read from the resources folder.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		public TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			if (Engine.Resources.TryGetValue(path, out o) && systemTypeInstance.IsInstanceOfType(o)) return o;
			if (Engine.ResourcesFolder != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				foreach (var ext in new[] { ".txt", ".json", ".bytes", ".xml", ".lua", ".csv" })
				{
					string file = Path.Combine(Engine.ResourcesFolder, path + ext);
					if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
				}
			return null;
		}
		/// <summary>
		/// The operation is already done on return and nothing is unloaded; Unity unloads unused
		/// assets over the following frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Finish();
			return op;
		}
	}
}
