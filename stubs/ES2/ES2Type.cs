// Stand-in for Easy Save 2's types and settings: an ES2Type reads and writes one type; the table
// holds Easy Save's own types (numbers, strings, Guid, vectors, colours, Transform, Mesh, Texture2D,
// Material, colliders) and, for types it lacks (Light), the ES2Type classes the app defines, found
// in the loaded assemblies as Easy Save's generated ES2Init would list them. Values are stored one
// after the other, untagged, little-endian, strings as BinaryWriter writes them, arrays and lists as
// an int count and the items, enums as ints.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class ES2Type
{
	public readonly Type type;

	protected ES2Type(Type type) { this.type = type; }

	public abstract void Write(object data, ES2Writer writer);
	public abstract object Read(ES2Reader reader);
	/// <summary>Reads into an existing object (a component); types that cannot say so.</summary>
	public virtual void Read(ES2Reader reader, object c)
	{
		throw new NotSupportedException("Easy Save cannot load " + type.Name + " into an existing object");
	}
}

public class ES2Settings
{
	public readonly string path;
	public ES2Settings() { }
	public ES2Settings(string path) { this.path = path; }
}

static class ES2Types
{
	sealed class Own<T> : ES2Type
	{
		readonly Func<ES2Reader, T> read;
		readonly Action<T, ES2Writer> write;
		readonly Action<ES2Reader, T> into;
		public Own(Func<ES2Reader, T> read, Action<T, ES2Writer> write, Action<ES2Reader, T> into) : base(typeof(T))
		{
			this.read = read; this.write = write; this.into = into;
		}
		public override void Write(object data, ES2Writer writer) { write((T)data, writer); }
		public override object Read(ES2Reader reader) { return read(reader); }
		public override void Read(ES2Reader reader, object c)
		{
			if (into == null) base.Read(reader, c);
			else into(reader, (T)c);
		}
	}

	static readonly Dictionary<Type, ES2Type> table = new Dictionary<Type, ES2Type>();
	static readonly HashSet<Assembly> searched = new HashSet<Assembly>();

	static void Add<T>(Func<ES2Reader, T> read, Action<T, ES2Writer> write, Action<ES2Reader, T> into = null)
	{
		table[typeof(T)] = new Own<T>(read, write, into);
	}

	// A component read without an object to read into goes on a new GameObject.
	static void AddComponent<T>(Action<T, ES2Writer> write, Action<ES2Reader, T> into) where T : Component
	{
		Add(r => { var c = new GameObject().AddComponent<T>(); into(r, c); return c; }, write, into);
	}

	static ES2Types()
	{
		Add(r => r.reader.ReadString(), (v, w) => w.writer.Write(v ?? ""));
		Add(r => r.reader.ReadInt32(), (v, w) => w.writer.Write(v));
		Add(r => r.reader.ReadSingle(), (v, w) => w.writer.Write(v));
		Add(r => r.reader.ReadBoolean(), (v, w) => w.writer.Write(v));
		Add(r => r.reader.ReadByte(), (v, w) => w.writer.Write(v));
		Add(r => r.reader.ReadInt16(), (v, w) => w.writer.Write(v));
		Add(r => r.reader.ReadInt64(), (v, w) => w.writer.Write(v));
		Add(r => r.reader.ReadDouble(), (v, w) => w.writer.Write(v));
		Add(r => new Guid(r.ReadArray<byte>()), (v, w) => w.Write(v.ToByteArray()));
		Add(r => new Vector2(r.Read<float>(), r.Read<float>()), (v, w) => { w.Write(v.x); w.Write(v.y); });
		Add(r => new Vector3(r.Read<float>(), r.Read<float>(), r.Read<float>()), (v, w) => { w.Write(v.x); w.Write(v.y); w.Write(v.z); });
		Add(r => new Vector4(r.Read<float>(), r.Read<float>(), r.Read<float>(), r.Read<float>()), (v, w) => { w.Write(v.x); w.Write(v.y); w.Write(v.z); w.Write(v.w); });
		Add(r => new Quaternion(r.Read<float>(), r.Read<float>(), r.Read<float>(), r.Read<float>()), (v, w) => { w.Write(v.x); w.Write(v.y); w.Write(v.z); w.Write(v.w); });
		Add(r => new Color(r.Read<float>(), r.Read<float>(), r.Read<float>(), r.Read<float>()), (v, w) => { w.Write(v.r); w.Write(v.g); w.Write(v.b); w.Write(v.a); });
		Action<ES2Reader, Transform> intoTransform = (r, t) => { t.localPosition = r.Read<Vector3>(); t.localRotation = r.Read<Quaternion>(); t.localScale = r.Read<Vector3>(); };
		// A Transform read without one to read into is a new GameObject's.
		Add(r => { var t = new GameObject().transform; intoTransform(r, t); return t; },
			(v, w) => { w.Write(v.localPosition); w.Write(v.localRotation); w.Write(v.localScale); }, intoTransform);
		Add(ReadTexture, WriteTexture);
		Add<Texture>(ReadTexture, (v, w) => WriteTexture((Texture2D)v, w));
		Add(ReadMesh, WriteMesh);
		Add(ReadMaterial, WriteMaterial);
		AddComponent<SphereCollider>((v, w) => { w.Write(v.isTrigger); w.Write(v.center); w.Write(v.radius); },
			(r, c) => { c.isTrigger = r.Read<bool>(); c.center = r.Read<Vector3>(); c.radius = r.Read<float>(); });
		AddComponent<BoxCollider>((v, w) => { w.Write(v.isTrigger); w.Write(v.center); w.Write(v.size); },
			(r, c) => { c.isTrigger = r.Read<bool>(); c.center = r.Read<Vector3>(); c.size = r.Read<Vector3>(); });
		AddComponent<CapsuleCollider>((v, w) => { w.Write(v.isTrigger); w.Write(v.center); w.Write(v.radius); w.Write(v.height); w.Write(v.direction); },
			(r, c) => { c.isTrigger = r.Read<bool>(); c.center = r.Read<Vector3>(); c.radius = r.Read<float>(); c.height = r.Read<float>(); c.direction = r.Read<int>(); });
	}

	// Name, size, format and the image's encoded bytes (none for a texture that holds no image).
	static Texture2D ReadTexture(ES2Reader r)
	{
		string name = r.Read<string>();
		var t = new Texture2D(r.Read<int>(), r.Read<int>(), (TextureFormat)r.Read<int>(), true) { name = name };
		byte[] image = r.ReadArray<byte>();
		t.encoded = image.Length > 0 ? image : null;
		return t;
	}
	static void WriteTexture(Texture2D t, ES2Writer w)
	{
		w.Write(t.name); w.Write(t.width); w.Write(t.height); w.Write((int)t.format);
		w.Write(t.encoded ?? new byte[0]);
	}

	// Name, vertices, each sub-mesh's triangles, UVs, normals, tangents and colours.
	static Mesh ReadMesh(ES2Reader r)
	{
		var m = new Mesh { name = r.Read<string>() };
		m.vertices = r.ReadArray<Vector3>();
		m.subMeshCount = r.Read<int>();
		for (int i = 0; i < m.subMeshCount; i++) m.SetTriangles(r.ReadArray<int>(), i);
		m.uv = r.ReadArray<Vector2>();
		m.uv2 = r.ReadArray<Vector2>();
		m.normals = r.ReadArray<Vector3>();
		m.tangents = r.ReadArray<Vector4>();
		m.colors = r.ReadArray<Color>();
		return m;
	}
	static void WriteMesh(Mesh m, ES2Writer w)
	{
		w.Write(m.name);
		w.Write(m.vertices);
		w.Write(m.subMeshCount);
		for (int i = 0; i < m.subMeshCount; i++) w.Write(m.GetTriangles(i));
		w.Write(m.uv); w.Write(m.uv2); w.Write(m.normals); w.Write(m.tangents); w.Write(m.colors);
	}

	// Shader name, name, render queue, then the textures (each with a presence flag, offset and
	// scale), colours and floats by property name.
	static Material ReadMaterial(ES2Reader r)
	{
		var m = new Material(Shader.Find(r.Read<string>())) { name = r.Read<string>() };
		m.renderQueue = r.Read<int>();
		for (int i = r.Read<int>(); i > 0; i--)
		{
			string p = r.Read<string>();
			if (r.Read<bool>()) m.SetTexture(p, r.Read<Texture2D>());
			m.SetTextureOffset(p, r.Read<Vector2>());
			m.SetTextureScale(p, r.Read<Vector2>());
		}
		for (int i = r.Read<int>(); i > 0; i--) m.SetColor(r.Read<string>(), r.Read<Color>());
		for (int i = r.Read<int>(); i > 0; i--) m.SetFloat(r.Read<string>(), r.Read<float>());
		return m;
	}
	static void WriteMaterial(Material m, ES2Writer w)
	{
		w.Write(m.shader.name); w.Write(m.name); w.Write(m.renderQueue);
		var names = new HashSet<string>(m.textures.Keys);
		names.UnionWith(m.offsets.Keys);
		names.UnionWith(m.scales.Keys);
		w.Write(names.Count);
		foreach (var p in names)
		{
			var t = m.GetTexture(p) as Texture2D;
			w.Write(p); w.Write(t != null);
			if (t != null) w.Write(t);
			w.Write(m.GetTextureOffset(p)); w.Write(m.GetTextureScale(p));
		}
		w.Write(m.colors.Count);
		foreach (var p in m.colors) { w.Write(p.Key); w.Write(p.Value); }
		w.Write(m.floats.Count);
		foreach (var p in m.floats) { w.Write(p.Key); w.Write(p.Value); }
	}

	/// <summary>The type that reads and writes t (or its nearest base type that has one).</summary>
	internal static ES2Type Get(Type t)
	{
		ES2Type found = Find(t);
		if (found == null)
		{
			SearchAssemblies();
			found = Find(t);
		}
		if (found == null) throw new NotSupportedException("Easy Save cannot save or load the type " + t.FullName);
		return found;
	}

	static ES2Type Find(Type t)
	{
		ES2Type found;
		for (; t != null; t = t.BaseType) if (table.TryGetValue(t, out found)) return found;
		return null;
	}

	// The loaded assemblies and those they reference (which may not be loaded yet), as ES2Init lists
	// every ES2Type of the build.
	static void SearchAssemblies()
	{
		var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
		while (queue.Count > 0)
		{
			var assembly = queue.Dequeue();
			if (!searched.Add(assembly)) continue;
			foreach (var name in assembly.GetReferencedAssemblies())
				try { queue.Enqueue(Assembly.Load(name)); }
				catch (System.IO.IOException) { }
			Type[] types;
			try { types = assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
			foreach (var t in types)
			{
				if (t.IsAbstract || !t.IsSubclassOf(typeof(ES2Type)) || t.GetConstructor(Type.EmptyTypes) == null) continue;
				var user = (ES2Type)Activator.CreateInstance(t);
				if (!table.ContainsKey(user.type)) table[user.type] = user;
			}
		}
	}
}
