/*
 * Reads a Unity mesh and its blend shapes from a local file and reports it loaded as soon as
 * parsing ends. Load opens the unescaped path. Load(reader) skips three header strings, reads the
 * mesh, and then reads each shape as a frame count and a name. Each frame of a shape is a weight
 * and three delta arrays.
 */
namespace BraraRo.IV.ResourceTree.IO
{
    using System;
    using ES2 = ES2Reader;
    using UnityMesh = UnityEngine.Mesh;
    using UnityObject = UnityEngine.Object;
    using UnityVector3 = UnityEngine.Vector3;

    public class LoadStrategy_Mesh_ES_4_0 : LoadStrategy<MeshResource>
    {
        /// <summary>
        /// Matches mesh resources whose URI scheme is "file".
        /// </summary>
        public static Predicate<IResourceNode> Match = resource =>
          resource is MeshResource &&
          resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";

        public LoadStrategy_Mesh_ES_4_0(Uri uri)
          : base(uri)
        { }

        public override void Load(MeshResource resource, ContainerNode root)
        {
            using (var reader = ES2.Create(Uri.UnescapeDataString(uri.AbsolutePath)))
            {
                resource.Mesh = Load(reader);
            }
            // The mesh is fully built by this point, since blend shapes are read synchronously.
            Loaded();
        }

        protected UnityMesh Load(ES2 reader) {
            reader.Read<string>();
            reader.Read<string>();
            reader.Read<string>();
            var mesh = reader.Read<UnityMesh>();
            var shapesCount = reader.Read<int>();
            for (int i = 0; i < shapesCount; i++)
            {
                // In the stream, the frame count precedes the shape name.
                var framesCount = reader.Read<int>();
                var shapeName = reader.Read<string>();
                for (int j = 0; j < framesCount; j++)
                {
                    var frameWeight = reader.Read<float>();
                    var delPos = reader.ReadArray<UnityVector3>();
                    var delNormal = reader.ReadArray<UnityVector3>();
                    var delTangent = reader.ReadArray<UnityVector3>();
                    // Unity requires each delta array to have one entry per mesh vertex, and a
                    // shape's frame weights to increase from frame to frame.
                    mesh.AddBlendShapeFrame(shapeName, frameWeight, delPos, delNormal, delTangent);
                }
            }
            return mesh;
        }
    }
}
