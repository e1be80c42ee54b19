/*
 * Writes timeline custom data templates to local files in the 4.0 or 4.1 layout. Each Save writes
 * a header, then the description, name and, through SaveCustomFields, the field count and records,
 * commits with Save and calls Saved. The 4.0 header is three plain strings. The 4.1 header comes
 * from WriteHeader, and after writing, the 4.1 strategy records Info so the 4.1 timeline loader
 * can be chosen for this resource later.
 */
using System;
using BraraRo.IV.Common;

namespace BraraRo.IV.ResourceTree.IO
{
    public class SaveStrategy_TimelineCusDataTemplate_ES_4_0 : SaveStrategy_CustomDataTemplate_ES_4_0<TimelineCustomDataTemplateResource>
    {
        public SaveStrategy_TimelineCusDataTemplate_ES_4_0(System.Uri uri) : base(uri)
        {
        }

        public override void Save(TimelineCustomDataTemplateResource resource, ContainerNode root)
        {
            using(ES2Writer writer = ES2Writer.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                // These three strings are only skipped by the 4.0 timeline loaders, but their
                // count fixes where the description starts.
                writer.Write("STUDIO");
                writer.Write("TimelineTemplate");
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
            return resource is TimelineCustomDataTemplateResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }

    public class SaveStrategy_TimelineCusDataTemplate_ES_4_1 : SaveStrategy_CustomDataTemplate_ES_4_0<TimelineCustomDataTemplateResource>
    {
        public SaveStrategy_TimelineCusDataTemplate_ES_4_1(System.Uri uri) : base(uri)
        {

        }

        public override void Save(TimelineCustomDataTemplateResource resource, ContainerNode root)
        {
            using(ES2Writer writer = ES2Writer.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                // "tte" with version 1 is the 4.1 header; the Info below uses the uppercase code.
                this.WriteHeader(writer, "tte", 1);
                writer.Write(resource.CustomDataTemplate.Description);
                writer.Write(resource.CustomDataTemplate.Name);
                SaveCustomFields(resource.CustomDataTemplate, writer);
                writer.Save(false);
            }

            // Reached only when writing succeeded; TTE and version 1 must match the 4.1 timeline
            // loader's predicate.
            resource.Info = new ResourceInfo()
            {
                state = ResourceState.Available,
                typeName = "TTE",
                version = 1,
                localUri = this.uri
            };

            this.Saved();
        }

        /// <summary>
        /// The same predicate serves both timeline savers: timeline template resource and file
        /// scheme.
        /// </summary>
        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is TimelineCustomDataTemplateResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }
}
