/*
 * Reads project custom data templates in three ways: the 4.0 layout from a local file, the 4.0
 * layout from fetched bytes, and the 4.1 layout from fetched bytes. Every path ends in a protected
 * Load helper. It fills a new CustomDataTemplate with the description and name and hands the field
 * list to LoadCustomFields, and then Loaded signals completion. The helpers differ only in the
 * header: 4.0 skips three strings, 4.1 calls ReadHeader. Match picks the 4.0 strategies by URI
 * scheme and the 4.1 strategy by the resource's recorded Info.
 */
using System;
using System.IO;
using BraraRo.IV.RuntimeData;
using BraraRo.IV.Common;

namespace BraraRo.IV.ResourceTree.IO
{
    public class LoadStrategy_ProjectCusDataTemplate_ES_4_0 : LoadStrategy_CustomDataTemplate_ES_4_0<ProjectCustomDataTemplateResource>
    {
        public LoadStrategy_ProjectCusDataTemplate_ES_4_0(System.Uri uri) : base(uri)
        {
        }

        public override void Load(ProjectCustomDataTemplateResource resource, ContainerNode root)
        {
            // Loaded is reached only after the reader is disposed; an exception while reading
            // means completion is never signalled.
            using(ES2Reader reader = ES2Reader.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                Load(resource, reader, root);
            }

            Loaded();
        }

        protected void Load(ProjectCustomDataTemplateResource resource, ES2Reader reader, ContainerNode root)
        {
            // The three header strings are read only to advance past them; their values are not
            // compared with anything.
            reader.Read<string>();  //res id
            reader.Read<string>();  //res type string
            reader.Read<string>();  //res version

            // Description is read before name because the savers write them in that order.
            resource.CustomDataTemplate = new CustomDataTemplate();
            resource.CustomDataTemplate.Description = reader.Read<string>();
            resource.CustomDataTemplate.Name = reader.Read<string>();

            LoadCustomFields(resource, reader, root);
        }

        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is ProjectCustomDataTemplateResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }

    public class LoadStrategy_ProjectCusDataTemplate_ES_4_0_www : LoadStrategy_ProjectCusDataTemplate_ES_4_0
    {
        public LoadStrategy_ProjectCusDataTemplate_ES_4_0_www(System.Uri uri) : base(uri)
        {

        }

        public override void Load(ProjectCustomDataTemplateResource resource, ContainerNode root)
        {
            // The callback parses the bytes in memory once WWWBytesReader hands them over, so
            // Loaded fires from the callback and Load may return before the resource is filled.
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
        /// new hides the parent's file-scheme Match, and static fields are not virtual, so each
        /// class is tested through its own Match; both http and jar URIs take this path.
        /// </summary>
        public static new Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is ProjectCustomDataTemplateResource && (resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "http" || resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "jar");
        };
    }

    public class LoadStrategy_ProjectCusDataTemplate_ES_4_1 : LoadStrategy_CustomDataTemplate_ES_4_0<ProjectCustomDataTemplateResource>
    {
        public LoadStrategy_ProjectCusDataTemplate_ES_4_1(System.Uri uri) : base(uri)
        {

        }

        public override void Load(ProjectCustomDataTemplateResource resource, ContainerNode root)
        {
            // This version always fetches through WWWBytesReader, whatever the URI scheme.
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

        protected void Load(ProjectCustomDataTemplateResource resource, ES2Reader reader, ContainerNode root)
        {
            // ReadHeader consumes the header that WriteHeader put there, leaving the reader at the
            // description.
            ReadHeader(reader);

            resource.CustomDataTemplate = new CustomDataTemplate();
            resource.CustomDataTemplate.Description = reader.Read<string>();
            resource.CustomDataTemplate.Name = reader.Read<string>();

            LoadCustomFields(resource, reader, root);
        }

        /// <summary>
        /// Chosen by Info instead of scheme: the resource must not be Unexist and must carry
        /// version 1 and type code PTE, the values SaveStrategy_ProjectCusDataTemplate_ES_4_1
        /// records after writing.
        /// </summary>
        public static new Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is ProjectCustomDataTemplateResource && resource.Info.state != ResourceState.Unexist && resource.Info.version == 1 && resource.Info.typeName == "PTE";
        };
    }
}
