/*
 * Reads timeline custom data templates in the 4.0 layout from a local file or from fetched bytes,
 * and in the 4.1 layout from fetched bytes. Each public Load gets an ES2Reader, from the unescaped
 * file path or from the bytes WWWBytesReader delivers. It passes the reader to a protected Load
 * that skips or reads the header, stores a new CustomDataTemplate with description and name, and
 * defers the field records to LoadCustomFields. Loaded follows parsing. Match predicates split the
 * 4.0 strategies by scheme and pick the 4.1 strategy from Info.
 */
using System;
using System.IO;
using BraraRo.IV.RuntimeData;
using BraraRo.IV.Common;

namespace BraraRo.IV.ResourceTree.IO
{
    public class LoadStrategy_TimelineCusDataTemplate_ES_4_0 : LoadStrategy_CustomDataTemplate_ES_4_0<TimelineCustomDataTemplateResource>
    {
        public LoadStrategy_TimelineCusDataTemplate_ES_4_0(System.Uri uri) : base(uri)
        {
        }

        public override void Load(TimelineCustomDataTemplateResource resource, ContainerNode root)
        {   
            using(ES2Reader reader = ES2Reader.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                Load(resource, reader, root);
            }

            // Loaded runs after the reader is disposed and is not reached if parsing throws.
            Loaded();
        }

        protected void Load(TimelineCustomDataTemplateResource resource, ES2Reader reader, ContainerNode root)
        {
            // The three header strings from the 4.0 timeline saver are consumed and ignored.
            reader.Read<string>();  //res id
            reader.Read<string>();  //res type string
            reader.Read<string>();  //res version

            // A fresh template object is assigned before its description and name are read in
            // saved order.
            resource.CustomDataTemplate = new CustomDataTemplate();
            resource.CustomDataTemplate.Description = reader.Read<string>();
            resource.CustomDataTemplate.Name = reader.Read<string>();

            LoadCustomFields(resource, reader, root);
        }

        public static new Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is TimelineCustomDataTemplateResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }

    public class LoadStrategy_TimelineCusDataTemplate_ES_4_0_www : LoadStrategy_TimelineCusDataTemplate_ES_4_0
    {
        public LoadStrategy_TimelineCusDataTemplate_ES_4_0_www(System.Uri uri) : base(uri)
        {

        }

        public override void Load(TimelineCustomDataTemplateResource resource, ContainerNode root)
        {
            // The bytes arrive through this callback; Loaded is called from it after parsing, so
            // completion depends on WWWBytesReader invoking it.
            Action<byte[]> OnLoadReady = (byte[] bytes) =>
            {
                using(ES2Reader reader = ES2Reader.Create(bytes, new ES2Settings()))
                {
                    Load(resource, reader, root);
                }

                Loaded();
            };

            WWWBytesReader.Instance.Load(this.uri, OnLoadReady);
        }

        /// <summary>
        /// new hides the inherited file-scheme Match; this class takes timeline templates whose URI
        /// scheme is http or jar.
        /// </summary>
        public static new Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is TimelineCustomDataTemplateResource && (resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "http" || resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "jar");
        };
    }

    public class LoadStrategy_TimelineCusDataTemplate_ES_4_1 : LoadStrategy_CustomDataTemplate_ES_4_0<TimelineCustomDataTemplateResource>
    {
        public LoadStrategy_TimelineCusDataTemplate_ES_4_1(System.Uri uri) : base(uri)
        {

        }

        public override void Load(TimelineCustomDataTemplateResource resource, ContainerNode root)
        {
            // Fetched through WWWBytesReader for every scheme, not just http or jar.
            Action<byte[]> OnLoadReady = (byte[] bytes) =>
            {
                using(ES2Reader reader = ES2Reader.Create(bytes, new ES2Settings()))
                {
                    Load(resource, reader, root);
                }

                Loaded();
            };

            WWWBytesReader.Instance.Load(this.uri, OnLoadReady);
        }

        protected void Load(TimelineCustomDataTemplateResource resource, ES2Reader reader, ContainerNode root)
        {
            // ReadHeader consumes the header written by WriteHeader in the 4.1 timeline saver.
            ReadHeader(reader);

            resource.CustomDataTemplate = new CustomDataTemplate();
            resource.CustomDataTemplate.Description = reader.Read<string>();
            resource.CustomDataTemplate.Name = reader.Read<string>();

            LoadCustomFields(resource, reader, root);
        }

        public static new Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            // Selected when Info is not Unexist and carries version 1 and type code TTE, the
            // values SaveStrategy_TimelineCusDataTemplate_ES_4_1 records.
            return resource is TimelineCustomDataTemplateResource && resource.Info.state != ResourceState.Unexist && resource.Info.version == 1 && resource.Info.typeName == "TTE";
        };
    }
}
