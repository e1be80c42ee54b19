// Stand-in for Easy Save 2's ES2Writer: writes values one after the other (see ES2Type.cs) and
// puts them in the file on Save; WriteRaw writes bytes as they are. `writer` is the BinaryWriter.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public sealed class ES2Writer : IDisposable
{
	public BinaryWriter writer;
	public ES2Settings settings;
	readonly string path;
	readonly MemoryStream stream = new MemoryStream();

	ES2Writer(string path, ES2Settings settings)
	{
		this.path = Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
		this.settings = settings;
		writer = new BinaryWriter(stream);
	}

	public static ES2Writer Create(string path) { return new ES2Writer(path, new ES2Settings(path)); }

	internal void WriteValue(object value, Type declared)
	{
		Type t = value != null ? value.GetType() : declared;
		if (t.IsEnum) writer.Write(Convert.ToInt32(value));
		else ES2Types.Get(t).Write(value, this);
	}

	public void Write<T>(T param) { WriteValue(param, typeof(T)); }
	public void Write<T>(T param, ES2Type type) { type.Write(param, this); }
	public void Write<T>(T[] param)
	{
		writer.Write(param == null ? 0 : param.Length);
		if (param != null) foreach (var item in param) WriteValue(item, typeof(T));
	}
	public void Write<T>(List<T> param) { Write(param == null ? null : param.ToArray()); }
	public void WriteRaw(byte[] bytes) { writer.Write(bytes); }

	/// <summary>Puts what was written in the file (its folder made if missing), replacing it.</summary>
	public void Save(bool checkForOverwrite)
	{
		writer.Flush();
		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
		File.WriteAllBytes(path, stream.ToArray());
	}

	public void Dispose() { writer.Close(); }
}
