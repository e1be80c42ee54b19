/*
 * Loads textures through five strategies chosen by scheme, file extension or recorded Info. Files
 * without a .jpg or .png extension are Easy Save data holding a Texture2D, read from disk or from
 * fetched bytes. The 4.1 strategy reads a WriteHeader header before that Texture2D. Files ending
 * in .jpg or .png are decoded as images into a new Texture2D. Every path assigns
 * resource.Texture2D and then calls Loaded, which the fetching strategies do inside the
 * WWWBytesReader callback. Together the four scheme predicates give each file, http or jar URI
 * exactly one strategy.
 */
using System;
using System.IO;
using BraraRo.IV.Common;
using UnityEngine;

namespace BraraRo.IV.ResourceTree.IO
{
    public class LoadStrategy_Texture_ES_4_0 : LoadStrategy<TextureResource>
    {
        public LoadStrategy_Texture_ES_4_0(System.Uri uri) : base(uri)
        {
        }

        /// <summary>
        /// No header is read here; the first value in the file must be the Texture2D, as written by
        /// SaveStrategy_Texture_ES_4_0.
        /// </summary>
        public override void Load(TextureResource resource, ContainerNode root)
        {
            using(ES2Reader reader = ES2Reader.Create(System.Uri.UnescapeDataString(this.uri.AbsolutePath)))
            {
                resource.Texture2D = reader.Read<Texture2D>();
            }

            Loaded();
        }

        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            // Extension is compared after ToLower, so PHOTO.PNG counts as .png and is left to
            // LoadStrategy_Texture_File_4_0; a path with no extension gives an empty string and
            // stays here.
            return resource is TextureResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file" && Path.GetExtension(System.Uri.UnescapeDataString(resource.Uri.AbsolutePath)).ToLower() != ".jpg" && Path.GetExtension(System.Uri.UnescapeDataString(resource.Uri.AbsolutePath)).ToLower() != ".png";
        };
    }

    public class LoadStrategy_Texture_ES_4_0_www : LoadStrategy<TextureResource>
    {
        public LoadStrategy_Texture_ES_4_0_www(System.Uri uri) : base(uri)
        {

        }

        public override void Load(TextureResource resource, ContainerNode root)
        {
            // Bytes from WWWBytesReader are parsed in memory, and Loaded is called only after the
            // texture is set.
            Action<byte[]> OnLoadReady = (byte[] Bytes) =>
            {
                using(ES2Reader reader = ES2Reader.Create(Bytes, new ES2Settings()))
                {
                    resource.Texture2D = reader.Read<Texture2D>();
                }

                Loaded();
            };

            WWWBytesReader.Instance.Load(this.uri, OnLoadReady);
        }

        public static new Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            // Mirrors the file-scheme ES predicate for http and jar URIs: any extension except
            // .jpg and .png.
            return resource is TextureResource && (resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "http" || resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "jar") && Path.GetExtension(System.Uri.UnescapeDataString(resource.Uri.AbsolutePath)).ToLower() != ".jpg" && Path.GetExtension(System.Uri.UnescapeDataString(resource.Uri.AbsolutePath)).ToLower() != ".png";
        };
    }

    public class LoadStrategy_Texture_ES_4_1 : LoadStrategy_ES<TextureResource>
    {
        public LoadStrategy_Texture_ES_4_1(System.Uri uri) : base(uri)
        {

        }

        /// <summary>
        /// Derives from LoadStrategy_ES, which supplies ReadHeader; the other texture loaders
        /// derive from LoadStrategy and read no header.
        /// </summary>
        public override void Load(TextureResource resource, ContainerNode root)
        {
            Action<byte[]> OnLoadReady = (byte[] Bytes) =>
            {
                using(ES2Reader reader = ES2Reader.Create(Bytes, new ES2Settings()))
                {
                    // The header must be consumed before the Texture2D, matching the order
                    // SaveStrategy_Texture_ES_4_1 writes them.
                    this.ReadHeader(reader);
                    resource.Texture2D = reader.Read<Texture2D>();
                }

                Loaded();
            };

            WWWBytesReader.Instance.Load(this.uri, OnLoadReady);
        }

        public static new Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            // Chosen from Info alone: not Unexist, version 1 and type code TEX, as
            // SaveStrategy_Texture_ES_4_1 records after saving.
            return resource is TextureResource && resource.Info.state != ResourceState.Unexist && resource.Info.version == 1 && resource.Info.typeName == "TEX";
        };
    }

    public class LoadStrategy_Texture_File_4_0 : LoadStrategy<TextureResource>
    {
        public LoadStrategy_Texture_File_4_0(System.Uri uri) : base(uri)
        {

        }

        public override void Load(TextureResource resource, ContainerNode root)
        {
            // The whole image is read synchronously from disk before decoding.
            byte[] bytes = File.ReadAllBytes(System.Uri.UnescapeDataString(uri.AbsolutePath));
            // The 2x2 size is only a starting point; LoadImage resizes the texture to the decoded
            // image's dimensions.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);
            texture.Apply();

            resource.Texture2D = texture;
            Loaded();
        }

        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            // Takes file URIs ending in .jpg or .png in any letter case, the exact complement of
            // the ES file predicate.
            return resource is TextureResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file" && (Path.GetExtension(System.Uri.UnescapeDataString(resource.Uri.AbsolutePath)).ToLower() == ".jpg" || Path.GetExtension(System.Uri.UnescapeDataString(resource.Uri.AbsolutePath)).ToLower() == ".png");
        };
    }

    public class LoadStrategy_Texture_File_4_0_www : LoadStrategy_Texture_File_4_0
    {
        public LoadStrategy_Texture_File_4_0_www(System.Uri uri) : base(uri)
        {
        }

        public override void Load(TextureResource resource, ContainerNode root)
        {
            // Decoding runs inside the callback once WWWBytesReader supplies the bytes, so Load
            // returns before the texture is ready whenever the reader delivers them later.
            System.Action<byte[]> OnLoadReady = (byte[] bytes) =>
            {
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                texture.Apply();

                resource.Texture2D = texture;
                Loaded();
            };

            Singleton<WWWBytesReader>.Instance.Load(this.uri, OnLoadReady);
        }

        public static new Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            // new hides the file-scheme Match of the parent; this one takes http or jar URIs
            // ending in .jpg or .png.
            return resource is TextureResource && (resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "http" || resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "jar") && (Path.GetExtension(System.Uri.UnescapeDataString(resource.Uri.AbsolutePath)).ToLower() == ".jpg" || Path.GetExtension(System.Uri.UnescapeDataString(resource.Uri.AbsolutePath)).ToLower() == ".png");
        };
    }
}
