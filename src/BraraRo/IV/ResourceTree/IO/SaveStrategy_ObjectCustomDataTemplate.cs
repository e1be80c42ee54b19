/*
 * Writes object custom data templates to local files in two layouts. Both strategies open an
 * ES2Writer on the path taken from the strategy's URI. They write a header, the template
 * description and name, and the field list through the shared SaveCustomFields, then commit with
 * Save and report through Saved. The 4.1 layout writes its header through WriteHeader and
 * afterwards stamps the resource's Info with the type code and version that the 4.1 loaders match
 * on.
 */
using System;
using BraraRo.IV.Common;

namespace BraraRo.IV.ResourceTree.IO
{
    public class SaveStrategy_ObjectCustomDataTemplate_ES_4_0 : SaveStrategy_CustomDataTemplate_ES_4_0<ObjectCustomDataTemplateResource>
    {
        public SaveStrategy_ObjectCustomDataTemplate_ES_4_0(System.Uri uri) : base(uri)
        {
        }

        public override void Save(ObjectCustomDataTemplateResource resource, ContainerNode root)
        {
            using(ES2Writer writer = ES2Writer.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                // The three header strings come before the description; the 4.0 template loaders
                // skip exactly three strings, so adding or removing one would shift every later
                // value.
                writer.Write("STUDIO");
                writer.Write("ObjectTemplate");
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
            return resource is ObjectCustomDataTemplateResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }

    public class SaveStrategy_ObjectCustomDataTemplate_ES_4_1 : SaveStrategy_CustomDataTemplate_ES_4_0<ObjectCustomDataTemplateResource>
    {
        public SaveStrategy_ObjectCustomDataTemplate_ES_4_1(System.Uri uri) : base(uri)
        {

        }

        public override void Save(ObjectCustomDataTemplateResource resource, ContainerNode root)
        {
            using(ES2Writer writer = ES2Writer.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                // Header code "ote" and version 1 go in through WriteHeader instead of the three
                // plain strings of the 4.0 layout.
                this.WriteHeader(writer, "ote", 1);
                writer.Write(resource.CustomDataTemplate.Description);
                writer.Write(resource.CustomDataTemplate.Name);
                SaveCustomFields(resource.CustomDataTemplate, writer);
                writer.Save(false);
            }
            // This runs only after the using block ends, so a write that throws leaves the earlier
            // Info untouched.
            resource.Info = new ResourceInfo()
            {
                state = ResourceState.Available,
                typeName = "OTE",
                version = 1,
                localUri = this.uri
            };

            this.Saved();
        }

        /// <summary>
        /// Both versions accept every object template resource with a file URI, so this predicate
        /// alone does not decide between them.
        /// </summary>
        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is ObjectCustomDataTemplateResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }
}
