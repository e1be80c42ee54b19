/*
 * Saves a TextureResource whose file URI ends in .png or .jpg as that image file, the counterpart of
 * LoadStrategy_Texture_File_4_0. The factory registers it before the 4.1 texture saver, which takes
 * every file URI, so the 4.1 saver is the one chosen.
 */
using System;
using System.IO;
using UnityEngine;

namespace BraraRo.IV.ResourceTree.IO
{
    public class SaveStrategy_Texture_File_4_0 : SaveStrategy<TextureResource>
    {
        public SaveStrategy_Texture_File_4_0(System.Uri uri) : base(uri)
        {
        }

        public override void Save(TextureResource resource, ContainerNode root)
        {
            string path = System.Uri.UnescapeDataString(this.uri.AbsolutePath);
            bool png = Path.GetExtension(path).ToLower() == ".png";
            File.WriteAllBytes(path, png ? resource.Texture2D.EncodeToPNG() : resource.Texture2D.EncodeToJPG());
            Saved();
        }

        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is TextureResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file" && (Path.GetExtension(System.Uri.UnescapeDataString(resource.Uri.AbsolutePath)).ToLower() == ".jpg" || Path.GetExtension(System.Uri.UnescapeDataString(resource.Uri.AbsolutePath)).ToLower() == ".png");
        };
    }
}
