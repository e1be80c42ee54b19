/*
 * Writes project custom data templates to local files in either the 4.0 or the 4.1 layout. Each
 * Save opens an ES2Writer on the unescaped path of the strategy's URI. It writes the header,
 * description and name, passes the fields to SaveCustomFields and commits with Save, then calls
 * Saved. Only the 4.1 strategy also records Info, which is what lets
 * LoadStrategy_ProjectCusDataTemplate_ES_4_1 recognise the file later.
 */
using System;
using BraraRo.IV.Common;

namespace BraraRo.IV.ResourceTree.IO
{
    public class SaveStrategy_ProjectCusDataTemplate_ES_4_0 : SaveStrategy_CustomDataTemplate_ES_4_0<ProjectCustomDataTemplateResource>
    {
        public SaveStrategy_ProjectCusDataTemplate_ES_4_0(System.Uri uri) : base(uri)
        {
        }

        public override void Save(ProjectCustomDataTemplateResource resource, ContainerNode root)
        {
            using(ES2Writer writer = ES2Writer.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                // The 4.0 project loaders read these three strings and throw them away, so only
                // their count and position matter when loading.
                writer.Write("STUDIO");
                writer.Write("ProjectTemplate");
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
            return resource is ProjectCustomDataTemplateResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }

    public class SaveStrategy_ProjectCusDataTemplate_ES_4_1 : SaveStrategy_CustomDataTemplate_ES_4_0<ProjectCustomDataTemplateResource>
    {
        public SaveStrategy_ProjectCusDataTemplate_ES_4_1(System.Uri uri) : base(uri)
        {

        }

        public override void Save(ProjectCustomDataTemplateResource resource, ContainerNode root)
        {
            using(ES2Writer writer = ES2Writer.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                // WriteHeader with "pte" and version 1 replaces the three-string header of the 4.0
                // layout.
                this.WriteHeader(writer, "pte", 1);
                writer.Write(resource.CustomDataTemplate.Description);
                writer.Write(resource.CustomDataTemplate.Name);
                SaveCustomFields(resource.CustomDataTemplate, writer);
                writer.Save(false);
            }

            // The uppercase PTE and version 1 here must stay equal to what the 4.1 project
            // loader's Match tests, or a saved file would no longer select that loader.
            resource.Info = new ResourceInfo()
            {
                state = ResourceState.Available,
                typeName = "PTE",
                version = 1,
                localUri = this.uri
            };

            this.Saved();
        }

        /// <summary>
        /// Both strategies share this predicate: any project template resource with a file URI.
        /// </summary>
        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is ProjectCustomDataTemplateResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }
}
