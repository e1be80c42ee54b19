/*
 * Reads an animation custom data template from a local file in the 4.0 layout. Match accepts
 * animation template resources whose URI scheme is file. Load opens the unescaped path with an
 * ES2Reader, and the protected Load fills the resource's CustomDataTemplate before the shared
 * LoadCustomFields reads the field list.
 */
using BraraRo.IV.Common;
using BraraRo.IV.RuntimeData;
using System;
using UnityEngine.Networking;
using UnityEngine;
namespace BraraRo.IV.ResourceTree.IO
{
    public class LoadStrategy_AnimationCusDataTemplate_ES_4_0 : LoadStrategy_CustomDataTemplate_ES_4_0<AnimationCustomDataTemplateResource>
    {
        public LoadStrategy_AnimationCusDataTemplate_ES_4_0(Uri uri) : base(uri)
        {

        }

        public static Predicate<IResourceNode> Match = (resource) => resource is AnimationCustomDataTemplateResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.UriEscaped) == "file";

        public override void Load(AnimationCustomDataTemplateResource resource, ContainerNode root)
        {
            using (var reader = ES2Reader.Create(Uri.UnescapeDataString(uri.AbsolutePath)))
            {
                Load(resource, reader, root);
            }
            // Loaded is signalled only after the using block has disposed the reader, so
            // completion never precedes the end of parsing.
            Loaded();
        }

        protected void Load(AnimationCustomDataTemplateResource resource, ES2Reader reader, ContainerNode root)
        {
            // These three strings are the header that SaveStrategy_AnimationCusDataTemplate_ES_4_0
            // writes, and they are skipped; Description must then be read before Name to match
            // that writer.
            reader.Read<string>();
            reader.Read<string>();
            reader.Read<string>();
            resource.CustomDataTemplate = new CustomDataTemplate();
            resource.CustomDataTemplate.Description = reader.Read<string>();
            resource.CustomDataTemplate.Name = reader.Read<string>();
            LoadCustomFields(resource, reader, root);
        }
    }
}
