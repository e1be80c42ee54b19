/*
 * Writes an animation custom data template to a local file in the 4.0 layout that
 * LoadStrategy_AnimationCusDataTemplate_ES_4_0 reads: three header strings, then the description,
 * the name and the field list from SaveCustomFields.
 */
using BraraRo.IV.Common;
using BraraRo.IV.RuntimeData;
using System;
namespace BraraRo.IV.ResourceTree.IO
{
    public class SaveStrategy_AnimationCusDataTemplate_ES_4_0 : SaveStrategy_CustomDataTemplate_ES_4_0<AnimationCustomDataTemplateResource>
    {
        public SaveStrategy_AnimationCusDataTemplate_ES_4_0(Uri uri) : base(uri)
        {

        }

        public static Predicate<IResourceNode> Match = (resource) => resource is AnimationCustomDataTemplateResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.UriEscaped) == "file";

        public override void Save(AnimationCustomDataTemplateResource resource, ContainerNode root)
        {
            using (var writer = ES2Writer.Create(Uri.UnescapeDataString(uri.AbsolutePath)))
            {
                // The loader reads and discards these three strings, so their text only marks the
                // format, but the order of the later writes must match the loader's reads.
                writer.Write("STUDIO");
                writer.Write("AnimationTemplate");
                writer.Write("4.0");
                writer.Write(resource.CustomDataTemplate.Description);
                writer.Write(resource.CustomDataTemplate.Name);
                SaveCustomFields(resource.CustomDataTemplate, writer);
                writer.Save(false);
            }
            Saved();
        }
    }
}
