/*
 * Reads a mesh with blend shapes from downloaded bytes, for resources whose Info marks them as
 * version 1 "MES". Load passes the URI to WWWBytesReader. In the callback, Load(reader) reads the
 * base-class header, then the mesh through an EasySaveLoadMesh type reader, then the blend-shape
 * frames, and Loaded is called afterwards.
 */
namespace BraraRo.IV.ResourceTree.IO
{
    using System;
    using Common;
    using ES2 = ES2Reader;
    using UnityMesh = UnityEngine.Mesh;
    using UnityObject = UnityEngine.Object;
    using UnityVector3 = UnityEngine.Vector3;

    public class LoadStrategy_Mesh_ES_4_1 : LoadStrategy_ES<MeshResource>
    {
        /// <summary>
        /// Selected by Info rather than by URI scheme: the state must not be Unexist, the version
        /// must be 1 and the type name must be "MES".
        /// </summary>
        public static Predicate<IResourceNode> Match = resource =>
          resource is MeshResource &&
          resource.Info.state != ResourceState.Unexist &&
          resource.Info.version == 1 &&
          resource.Info.typeName == "MES";

        public LoadStrategy_Mesh_ES_4_1(Uri uri)
          : base(uri)
        { }

        /// <summary>
        /// No scheme check is made; every URI goes to WWWBytesReader, and completion is signalled
        /// only from its callback.
        /// </summary>
        public override void Load(MeshResource resource, ContainerNode root)
        {
            Action<byte[]> callback = (bytes) =>
            {
                using (var reader = ES2.Create(bytes, new ES2Settings()))
                {
                    resource.Mesh = Load(reader);
                }
                Loaded();
            };
            Singleton<WWWBytesReader>.Instance.Load(uri, callback);
        }

        protected UnityMesh Load(ES2 reader)
        {
            ReadHeader(reader);

            // The mesh is read with an explicit EasySaveLoadMesh type reader rather than the
            // default one for Mesh.
            var mesh = reader.Read<UnityMesh>(new EasySaveLoadMesh());
            var shapesCount = reader.Read<int>();
            for (int i = 0; i < shapesCount; i++)
            {
                // Each shape is stored as a frame count and a name, then per frame a weight and
                // the position, normal and tangent deltas.
                var framesCount = reader.Read<int>();
                var shapeName = reader.Read<string>();
                for (int j = 0; j < framesCount; j++)
                {
                    var frameWeight = reader.Read<float>();
                    var delPos = reader.ReadArray<UnityVector3>();
                    var delNormal = reader.ReadArray<UnityVector3>();
                    var delTangent = reader.ReadArray<UnityVector3>();
                    mesh.AddBlendShapeFrame(shapeName, frameWeight, delPos, delNormal, delTangent);
                }
            }
            return mesh;
        }
    }
}
