/*
 * Loads an object custom data template in the 4.1 layout, selected by Info rather than by URI
 * scheme: Match needs Info.typeName "OTE", version 1 and a state other than Unexist. The bytes
 * come through WWWBytesReader whatever the scheme, and the callback parses them and then signals
 * Loaded.
 */
using BraraRo.IV.Common;
using BraraRo.IV.RuntimeData;
using System;
using UnityEngine.Networking;
using UnityEngine;

namespace BraraRo.IV.ResourceTree.IO
{
    public class LoadStrategy_ObjectCusDataTemplate_ES_4_1 : LoadStrategy_CustomDataTemplate_ES_4_0<ObjectCustomDataTemplateResource>
    {
        public LoadStrategy_ObjectCusDataTemplate_ES_4_1(Uri uri) : base(uri)
        {

        }

        public static Predicate<IResourceNode> Match = (resource) => resource is ObjectCustomDataTemplateResource && resource.Info.state != ResourceState.Unexist && resource.Info.version == 1 && resource.Info.typeName == "OTE";

        public override void Load(ObjectCustomDataTemplateResource resource, ContainerNode root)
        {
            Action<byte[]> downedCallback = (bytes) =>
            {
                using (var reader = ES2Reader.Create(bytes, new ES2Settings()))
                {
                    Load(resource, reader, root);
                }
                Loaded();
            };
            WWWBytesReader.Instance.Load(uri, downedCallback);
        }

        protected void Load(ObjectCustomDataTemplateResource resource, ES2Reader reader, ContainerNode root)
        {
            // ReadHeader consumes the leading header; the template's Description, Name and field
            // list then follow in that order.
            ReadHeader(reader);
            resource.CustomDataTemplate = new CustomDataTemplate();
            resource.CustomDataTemplate.Description = reader.Read<string>();
            resource.CustomDataTemplate.Name = reader.Read<string>();
            LoadCustomFields(resource, reader, root);
        }
    }
}
