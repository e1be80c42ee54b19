/*
 * The Easy Save type the 4.1 mesh files are written with: the mesh's name, vertices, normals,
 * tangents, two UV sets, colours and each sub-mesh's triangles. Blend shapes follow it in the
 * file, written by the mesh strategies.
 */
using UnityEngine;

namespace BraraRo.IV
{
    public class EasySaveLoadMesh : ES2Type
    {
        public EasySaveLoadMesh() : base(typeof(Mesh))
        {
        }

        public override object Read(ES2Reader reader)
        {
            var mesh = new Mesh();
            Read(reader, mesh);
            return mesh;
        }

        public override void Read(ES2Reader reader, object obj)
        {
            var mesh = (Mesh)obj;
            mesh.name = reader.Read<string>();
            mesh.vertices = reader.ReadArray<Vector3>();
            mesh.normals = reader.ReadArray<Vector3>();
            mesh.tangents = reader.ReadArray<Vector4>();
            mesh.uv = reader.ReadArray<Vector2>();
            mesh.uv2 = reader.ReadArray<Vector2>();
            mesh.colors = reader.ReadArray<Color>();
            mesh.subMeshCount = reader.Read<int>();
            for (int i = 0; i < mesh.subMeshCount; i++)
            {
                mesh.SetTriangles(reader.ReadArray<int>(), i);
            }
        }

        public override void Write(object data, ES2Writer writer)
        {
            var mesh = (Mesh)data;
            writer.Write(mesh.name);
            writer.Write(mesh.vertices);
            writer.Write(mesh.normals);
            writer.Write(mesh.tangents);
            writer.Write(mesh.uv);
            writer.Write(mesh.uv2);
            writer.Write(mesh.colors);
            writer.Write(mesh.subMeshCount);
            for (int i = 0; i < mesh.subMeshCount; i++)
            {
                writer.Write(mesh.GetTriangles(i));
            }
        }
    }
}
