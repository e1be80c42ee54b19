/*
 * Loads the mesh layout of its base from bytes downloaded via WWWBytesReader, and is chosen for
 * URIs whose scheme is "http" or "jar".
 */
namespace BraraRo.IV.ResourceTree.IO
{
    using System;
    using Common;
    using ES2 = ES2Reader;
    using UnityMesh = UnityEngine.Mesh;
    using UnityObject = UnityEngine.Object;
    using UnityVector3 = UnityEngine.Vector3;

    public class LoadStrategy_Mesh_ES_4_0_www : LoadStrategy_Mesh_ES_4_0
    {
        public static new Predicate<IResourceNode> Match = resource =>
          resource is MeshResource &&
          (resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "http" ||
          resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "jar");

        public LoadStrategy_Mesh_ES_4_0_www(Uri uri)
          : base(uri)
        { }

        /// <summary>
        /// Returns immediately. Parsing and the Loaded call happen only in the download callback,
        /// after the reader is disposed.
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
    }
}
