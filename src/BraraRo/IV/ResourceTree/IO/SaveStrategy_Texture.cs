/*
 * Saves a TextureResource's Texture2D to a local file with Easy Save, in the 4.0 layout with no
 * header or the 4.1 layout with a WriteHeader header. The 4.1 strategy then records Info so that
 * LoadStrategy_Texture_ES_4_1 matches the resource on its next load.
 */
using System;
using System.IO;
using BraraRo.IV.Common;
using UnityEngine;

namespace BraraRo.IV.ResourceTree.IO
{
    public class SaveStrategy_Texture_ES_4_0 : SaveStrategy<TextureResource>
    {
        public SaveStrategy_Texture_ES_4_0(System.Uri uri) : base(uri)
        {
        }

        public override void Save(TextureResource resource, ContainerNode root)
        {
            using(ES2Writer writer = ES2Writer.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                // The Texture2D is the only value written, so LoadStrategy_Texture_ES_4_0 can read
                // it straight from the start of the file.
                writer.Write(resource.Texture2D);
                writer.Save(false);
            }
            Saved();
        }

        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is TextureResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }

    public class SaveStrategy_Texture_ES_4_1 : SaveStrategy_ES<TextureResource>
    {
        public SaveStrategy_Texture_ES_4_1(System.Uri uri) : base(uri)
        {

        }

        public override void Save(TextureResource resource, ContainerNode root)
        {
            using(ES2Writer writer = ES2Writer.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                // Code "tex" and version 1 are written before the texture;
                // LoadStrategy_Texture_ES_4_1 reads the header first.
                this.WriteHeader(writer, "tex", 1);
                writer.Write(resource.Texture2D);
                writer.Save(false);
            }
            // Set only after a successful write; TEX and version 1 must stay equal to what the 4.1
            // texture loader's Match tests.
            resource.Info = new ResourceInfo()
            {
                state = ResourceState.Available,
                typeName = "TEX",
                version = 1,
                localUri = this.uri
            };

            this.Saved();
        }

        /// <summary>
        /// Both texture savers accept any texture resource with a file URI, whatever its extension.
        /// </summary>
        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is TextureResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }
}
