// Stand-in for UnityEngine's colliders: their shapes and trigger flag as data (a mesh collider's
// bounds from its mesh); nothing collides.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		/// <summary>The world-space box around the mesh's vertices where the transform puts them.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3[] vertices = sharedMesh != null ? sharedMesh.vertices : new Vector3[0];
				if (vertices.Length == 0) return new Bounds(transform.position, Vector3.zero);
				var b = new Bounds(transform.TransformPoint(vertices[0]), Vector3.zero);
				foreach (var v in vertices) b.Encapsulate(transform.TransformPoint(v));
				return b;
			}
		}
	}
}
