/*
 * Writes scene custom data templates to local files, in the 4.0 layout with three plain header
 * strings or the 4.1 layout with a WriteHeader header. In both, the writer gets the description,
 * name and the field list from SaveCustomFields, Save commits them, and Saved reports completion.
 * The 4.1 strategy then sets the resource's Info so later loads pick the 4.1 scene loader.
 */
using System;
using BraraRo.IV.Common;

namespace BraraRo.IV.ResourceTree.IO
{
    public class SaveStrategy_SceneCusDataTemplate_ES_4_0 : SaveStrategy_CustomDataTemplate_ES_4_0<SceneCustomDataTemplateResource>
    {
        public SaveStrategy_SceneCusDataTemplate_ES_4_0(System.Uri uri) : base(uri)
        {
        }

        public override void Save(SceneCustomDataTemplateResource resource, ContainerNode root)
        {
            using(ES2Writer writer = ES2Writer.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                // The header strings must stay three in number; the 4.0 scene loader skips exactly
                // three strings before the description.
                writer.Write("STUDIO");
                writer.Write("SceneTemplate");
                writer.Write("4.0");
                writer.Write(resource.CustomDataTemplate.Description);
                writer.Write(resource.CustomDataTemplate.Name);
                SaveCustomFields(resource.CustomDataTemplate, writer);
                writer.Save(false);
            }
            Saved();
        }

        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is SceneCustomDataTemplateResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }

    public class SaveStrategy_SceneCusDataTemplate_ES_4_1 : SaveStrategy_CustomDataTemplate_ES_4_0<SceneCustomDataTemplateResource>
    {
        public SaveStrategy_SceneCusDataTemplate_ES_4_1(System.Uri uri) : base(uri)
        {

        }

        public override void Save(SceneCustomDataTemplateResource resource, ContainerNode root)
        {
            using(ES2Writer writer = ES2Writer.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                // Lowercase "ste" and version 1 go into the file header; the uppercase code below
                // is what loaders match on.
                this.WriteHeader(writer, "ste", 1);
                writer.Write(resource.CustomDataTemplate.Description);
                writer.Write(resource.CustomDataTemplate.Name);
                SaveCustomFields(resource.CustomDataTemplate, writer);
                writer.Save(false);
            }
                // Set only after the writer is disposed, so an exception during writing leaves
                // Info as it was; STE and 1 must stay in step with the 4.1 scene loader's Match.
                resource.Info = new ResourceInfo()
            {
                state = ResourceState.Available,
                typeName = "STE",
                version = 1,
                localUri = this.uri
            };

            this.Saved();
        }

        /// <summary>
        /// Both scene savers accept any scene template resource with a file URI, so this predicate
        /// does not tell the versions apart.
        /// </summary>
        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is SceneCustomDataTemplateResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }
}
