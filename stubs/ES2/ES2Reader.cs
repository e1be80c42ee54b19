// Stand-in for Easy Save 2's ES2Reader: reads the values of a file or byte array in the order they
// were written (see ES2Type.cs); `reader` is the underlying BinaryReader.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public sealed class ES2Reader : IDisposable
{
	public BinaryReader reader;
	public ES2Settings settings;

	ES2Reader(byte[] bytes, ES2Settings settings)
	{
		reader = new BinaryReader(new MemoryStream(bytes));
		this.settings = settings;
	}

	/// <summary>A reader over the file; a relative path is under the persistent data path.</summary>
	public static ES2Reader Create(string path) { return Create(path, new ES2Settings(path)); }
	public static ES2Reader Create(string path, ES2Settings settings)
	{
		if (!Path.IsPathRooted(path)) path = Path.Combine(Application.persistentDataPath, path);
		return new ES2Reader(File.ReadAllBytes(path), settings);
	}
	public static ES2Reader Create(byte[] bytes, ES2Settings settings)
	{
		if (bytes == null) throw new ArgumentNullException("bytes");
		return new ES2Reader(bytes, settings);
	}

	internal object ReadValue(Type t)
	{
		if (t.IsEnum) return Enum.ToObject(t, reader.ReadInt32());
		return ES2Types.Get(t).Read(this);
	}

	public T Read<T>() { return (T)ReadValue(typeof(T)); }
	public T Read<T>(ES2Type type) { return (T)type.Read(this); }
	/// <summary>Reads into an existing object, such as a component already on its GameObject.</summary>
	public void Read<T>(T c) where T : class { ES2Types.Get(c.GetType()).Read(this, c); }

	public T[] ReadArray<T>()
	{
		var a = new T[reader.ReadInt32()];
		for (int i = 0; i < a.Length; i++) a[i] = Read<T>();
		return a;
	}
	/// <summary>Reads the stored items into the given objects, in order.</summary>
	public void ReadArray<T>(T[] c) where T : class
	{
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++) Read(c[i]);
	}
	public List<T> ReadList<T>() { return new List<T>(ReadArray<T>()); }

	public void Dispose() { reader.Close(); }
}
