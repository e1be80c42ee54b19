/*
 * Loads the 4.0 object template layout for http or jar URIs, using a Match that hides the
 * file-only one of the base class. The bytes are fetched through WWWBytesReader and parsed by the
 * inherited Load inside the callback.
 */
using BraraRo.IV.Common;
using BraraRo.IV.RuntimeData;
using System;
using UnityEngine.Networking;
using UnityEngine;

namespace BraraRo.IV.ResourceTree.IO
{
    public class LoadStrategy_ObjectCusDataTemplate_ES_4_0_www : LoadStrategy_ObjectCusDataTemplate_ES_4_0
    {
        public LoadStrategy_ObjectCusDataTemplate_ES_4_0_www(Uri uri) : base(uri)
        {

        }

        public static new Predicate<IResourceNode> Match = (resource) => resource is ObjectCustomDataTemplateResource && (resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.UriEscaped) == "http" || resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.UriEscaped) == "jar");

        public override void Load(ObjectCustomDataTemplateResource resource, ContainerNode root)
        {
            Action<byte[]> downedCallback = (bytes) =>
            {
                using (var reader = ES2Reader.Create(bytes, new ES2Settings()))
                {
                    Load(resource, reader, root);
                }
                // Completion is signalled from the callback, after the reader over the downloaded
                // bytes has been disposed.
                Loaded();
            };
            WWWBytesReader.Instance.Load(uri, downedCallback);
        }
    }
}
