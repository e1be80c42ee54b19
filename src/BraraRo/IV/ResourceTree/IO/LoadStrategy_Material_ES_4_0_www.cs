/*
 * Loads the same material layout as its base, but from bytes downloaded through WWWBytesReader,
 * for URIs whose scheme is "http" or "jar".
 */
namespace BraraRo.IV.ResourceTree.IO
{
    using System;
    using Common;
    using ES2 = ES2Reader;
    using UnityMaterial = UnityEngine.Material;
    using UnityObject = UnityEngine.Object;

    public class LoadStrategy_Material_ES_4_0_www : LoadStrategy_Material_ES_4_0
    {
        public static new Predicate<IResourceNode> Match = resource =>
          resource is MaterialResource &&
          (resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "http" ||
          resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "jar");

        public LoadStrategy_Material_ES_4_0_www(Uri uri)
          : base(uri)
        { }

        /// <summary>
        /// Returns before the download ends. The callback parses with the base reader and then sets
        /// Finish, so Loaded waits for both the bytes and any pending textures.
        /// </summary>
        public override void Load(MaterialResource resource, ContainerNode root)
        {
            Action<byte[]> callback = (bytes) =>
            {
                using (var reader = ES2.Create(bytes, new ES2Settings()))
                {
                    resource.Material = Load(root, reader);
                }
                Finish = true;
            };
            Singleton<WWWBytesReader>.Instance.Load(uri, callback);
        }
    }
}
