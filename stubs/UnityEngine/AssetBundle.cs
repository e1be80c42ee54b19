// Stand-in for UnityEngine.AssetBundle in its plainest form: a bundle file is a zip archive
// (System.IO.Compression) of its named assets. Entries with a text asset's extension (.txt, .bytes,
// .json, ...) load as TextAssets named as Unity names them, the file name less its last extension
// ("main.lua.txt" is "main.lua"); entries ending in ".unity" are the scenes the bundle holds.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		static readonly string[] TextExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

		Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			var bundle = LoadFromMemory(File.ReadAllBytes(path));
			if (bundle != null) bundle.name = Path.GetFileName(path);
			return bundle;
		}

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
			return bundle;
		}

		public T[] LoadAllAssets<T>() where T : Object
		{
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return new T[0];
			return entries.Where(e => TextExtensions.Contains(Path.GetExtension(e.Key).ToLowerInvariant()))
				.Select(e => (T)(Object)new TextAsset(Path.GetFileNameWithoutExtension(e.Key), e.Value)).ToArray();
		}

		public string[] GetAllScenePaths()
		{
			return entries.Keys.Where(k => k.EndsWith(".unity")).ToArray();
		}

		/// <summary>Frees the bundle's data; assets already loaded from it stay usable.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			entries.Clear();
		}
	}
}
