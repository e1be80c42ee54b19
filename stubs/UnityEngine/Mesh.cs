// Stand-in for UnityEngine.Mesh and MeshFilter: the geometry (vertices, normals, tangents, UVs,
// colours, sub-mesh triangles) and blend shapes as data the code sets and reads back; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		class BlendFrame
		{
			public float weight;
			public Vector3[] vertices, normals, tangents;
		}
		class BlendShape
		{
			public string name;
			public readonly List<BlendFrame> frames = new List<BlendFrame>();
		}

		Vector3[] vertexArray = new Vector3[0], normalArray = new Vector3[0];
		Vector4[] tangentArray = new Vector4[0];
		Vector2[] uvArray = new Vector2[0], uv2Array = new Vector2[0];
		Color[] colorArray = new Color[0];
		readonly List<int[]> subMeshes = new List<int[]> { new int[0] };
		readonly List<BlendShape> shapes = new List<BlendShape>();

		public Mesh() { name = ""; }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return Copy(vertexArray); } set { vertexArray = Copy(value); } }
		public Vector3[] normals { get { return Copy(normalArray); } set { normalArray = Copy(value); } }
		public Vector4[] tangents { get { return Copy(tangentArray); } set { tangentArray = Copy(value); } }
		public Vector2[] uv { get { return Copy(uvArray); } set { uvArray = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(uv2Array); } set { uv2Array = Copy(value); } }
		public Color[] colors { get { return Copy(colorArray); } set { colorArray = Copy(value); } }
		public int vertexCount { get { return vertexArray.Length; } }

		public int subMeshCount
		{
			get { return subMeshes.Count; }
			set
			{
				while (subMeshes.Count > Math.Max(1, value)) subMeshes.RemoveAt(subMeshes.Count - 1);
				while (subMeshes.Count < value) subMeshes.Add(new int[0]);
			}
		}
		/// <summary>All sub-meshes' triangles; setting them makes one sub-mesh.</summary>
		public int[] triangles
		{
			get
			{
				var all = new List<int>();
				foreach (var s in subMeshes) all.AddRange(s);
				return all.ToArray();
			}
			set { subMeshCount = 1; SetTriangles(value, 0); }
		}
		public int[] GetTriangles(int submesh) { return Copy(subMeshes[submesh]); }
		/// <summary>
		/// Only the index bounds are checked in this stub; a count that is not a multiple of three
		/// is stored as given, unlike Unity, which refuses such an array.
		/// </summary>
		public void SetTriangles(int[] triangles, int submesh)
		{
			foreach (int i in triangles)
				if (i < 0 || i >= vertexArray.Length) throw new ArgumentException("Mesh.SetTriangles: triangle index " + i + " out of bounds");
			subMeshes[submesh] = Copy(triangles);
		}

		public int blendShapeCount { get { return shapes.Count; } }
		public string GetBlendShapeName(int shapeIndex) { return shapes[shapeIndex].name; }
		public int GetBlendShapeFrameCount(int shapeIndex) { return shapes[shapeIndex].frames.Count; }
		public float GetBlendShapeFrameWeight(int shapeIndex, int frameIndex) { return shapes[shapeIndex].frames[frameIndex].weight; }

		/// <summary>As Unity: the deltas must have one entry per vertex, and a shape's frame weights must grow.</summary>
		public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
		{
			foreach (var d in new[] { deltaVertices, deltaNormals, deltaTangents })
				if (d != null && d.Length != vertexArray.Length) throw new ArgumentException("Mesh.AddBlendShapeFrame: deltas must have vertexCount entries");
			if (deltaVertices == null) throw new ArgumentNullException("deltaVertices");
			var shape = shapes.Find(s => s.name == shapeName);
			if (shape == null) shapes.Add(shape = new BlendShape { name = shapeName });
			else if (shape.frames[shape.frames.Count - 1].weight >= frameWeight) throw new ArgumentException("Mesh.AddBlendShapeFrame: frame weights must increase");
			shape.frames.Add(new BlendFrame { weight = frameWeight, vertices = Copy(deltaVertices), normals = Copy(deltaNormals), tangents = Copy(deltaTangents) });
		}
		public void GetBlendShapeFrameVertices(int shapeIndex, int frameIndex, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
		{
			var f = shapes[shapeIndex].frames[frameIndex];
			Fill(f.vertices, deltaVertices);
			Fill(f.normals, deltaNormals);
			Fill(f.tangents, deltaTangents);
		}
		static void Fill(Vector3[] from, Vector3[] to)
		{
			if (to == null) return;
			for (int i = 0; i < to.Length; i++) to[i] = i < from.Length ? from[i] : Vector3.zero;
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// Returns the shared mesh itself in this stub, unlike Unity, whose mesh getter gives the
		/// filter its own copy on first access, so edits made through mesh here reach every user of
		/// sharedMesh.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}
}
