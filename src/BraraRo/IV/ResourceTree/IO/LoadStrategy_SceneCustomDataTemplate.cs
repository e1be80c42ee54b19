/*
 * Reads scene custom data templates three ways: the 4.0 layout from a local file, the 4.0 layout
 * from bytes fetched for http or jar URIs, and the 4.1 layout from fetched bytes. Each public Load
 * obtains an ES2Reader and calls a protected Load that consumes the header. That helper then puts
 * a new CustomDataTemplate with description and name on the resource and lets LoadCustomFields
 * read the field records. Loaded is called once parsing ends. Match chooses the 4.0 strategies by
 * URI scheme and the 4.1 strategy by the resource's Info.
 */
using System;
using System.IO;
using BraraRo.IV.RuntimeData;
using BraraRo.IV.Common;

namespace BraraRo.IV.ResourceTree.IO
{
    public class LoadStrategy_SceneCusDataTemplate_ES_4_0 : LoadStrategy_CustomDataTemplate_ES_4_0<SceneCustomDataTemplateResource>
    {
        public LoadStrategy_SceneCusDataTemplate_ES_4_0(System.Uri uri) : base(uri)
        {
        }

        public override void Load(SceneCustomDataTemplateResource resource, ContainerNode root)
        {   
            // The path comes from the strategy's own URI with percent escapes undone, so a space
            // written as %20 is read as a space.
            using(ES2Reader reader = ES2Reader.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                Load(resource, reader, root);
            }

            // Loaded comes after disposal of the reader; if reading throws it is skipped.
            Loaded();
        }

        protected void Load(SceneCustomDataTemplateResource resource, ES2Reader reader, ContainerNode root)
        {
            // These three strings were written by the 4.0 scene saver and are skipped without
            // being checked.
            reader.Read<string>();  //res id
            reader.Read<string>();  //res type string
            reader.Read<string>();  //res version

            // Description must be read before name, the order SaveCustomFields' callers write
            // them.
            resource.CustomDataTemplate = new CustomDataTemplate();
            resource.CustomDataTemplate.Description = reader.Read<string>();
            resource.CustomDataTemplate.Name = reader.Read<string>();

            LoadCustomFields(resource, reader, root);
        }

        public static new Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is SceneCustomDataTemplateResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }

    public class LoadStrategy_SceneCusDataTemplate_ES_4_0_www : LoadStrategy_SceneCusDataTemplate_ES_4_0
    {
        public LoadStrategy_SceneCusDataTemplate_ES_4_0_www(System.Uri uri) : base(uri)
        {
        }

        public override void Load(SceneCustomDataTemplateResource resource, ContainerNode root)
        {
            // Parsing waits for WWWBytesReader to pass the bytes to this callback, and Loaded is
            // called only from inside it.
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
        /// Hides the file-scheme Match of the parent class; this one accepts http and jar URIs
        /// only.
        /// </summary>
        public static new Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is SceneCustomDataTemplateResource && (resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "http" || resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "jar");
        };
    }

    public class LoadStrategy_SceneCusDataTemplate_ES_4_1 : LoadStrategy_CustomDataTemplate_ES_4_0<SceneCustomDataTemplateResource>
    {
        public LoadStrategy_SceneCusDataTemplate_ES_4_1(System.Uri uri) : base(uri)
        {

        }

        public override void Load(SceneCustomDataTemplateResource resource, ContainerNode root)
        {
            // The 4.1 loader always goes through WWWBytesReader, even for file URIs.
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

        protected void Load(SceneCustomDataTemplateResource resource, ES2Reader reader, ContainerNode root)
        {
            // ReadHeader reads past the header written by WriteHeader, so the next value is the
            // description.
            ReadHeader(reader);

            resource.CustomDataTemplate = new CustomDataTemplate();
            resource.CustomDataTemplate.Description = reader.Read<string>();
            resource.CustomDataTemplate.Name = reader.Read<string>();
            LoadCustomFields(resource, reader, root);
        }

        public static new Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            // Matches on Info, not on scheme: state other than Unexist, version 1 and type code
            // STE, exactly what the 4.1 scene saver stores.
            return resource is SceneCustomDataTemplateResource && resource.Info.state != ResourceState.Unexist && resource.Info.version == 1 && resource.Info.typeName == "STE";
        };
    }
}
