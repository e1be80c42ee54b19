/*
 * Writes a material to a local file after a header from the base class, then the shader name, the
 * material name, a block count of 3, and the texture, colour and float blocks. Each block is
 * gathered first, by keeping only the listed properties the material has, and then written as a
 * count followed by its entries. After the file is saved, the resource's Info is replaced so that
 * LoadStrategy_Material_ES_4_1 will match it, and Saved is called last.
 */
namespace BraraRo.IV.ResourceTree.IO
{
    using System;
    using System.Collections.Generic;
    using ES2 = ES2Writer;
    using UnityColor = UnityEngine.Color;
    using UnityObject = UnityEngine.Object;
    using UnityTexture2D = UnityEngine.Texture2D;
    using UnityVector2 = UnityEngine.Vector2;

    public class SaveStrategy_Material_ES_4_1 : SaveStrategy_ES<MaterialResource>
    {
        /// <summary>
        /// Matches material resources whose URI scheme is "file".
        /// </summary>
        public static Predicate<IResourceNode> Match = resource =>
          resource is MaterialResource &&
          resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";

        /// <summary>
        /// The fixed set of texture properties considered; others on the material are not stored.
        /// </summary>
        private string[] arrayTexture =
            {
            "_BumpMap",
            "_DetailAlbedoMap",
            "_DetailMask",
            "_DetailNormalMap",
            "_EmissionMap",
            "_MainTex",
            "_MetallicGlossMap",
            "_OcclusionMap",
            "_ParallaxMap"
        };

        private string[] arrayColor =
        {
            "_Color",
            "_EmissionColor",
        };

        /// <summary>
        /// Includes "_Mode", "_SrcBlend", "_DstBlend" and "_ZWrite" so that blend setup survives a
        /// round trip.
        /// </summary>
        private string[] arrayFloat =
        {
            "_BumpScale",
            "_Cutoff",
            "_DetailNormalMapScale",
            "_DstBlend",
            "_GlossMapScale",
            "_Glossiness",
            "_GlossyReflections",
            "_Metallic",
            "_Mode",
            "_OcclusionStrength",
            "_Parallax",
            "_SmoothnessTextureChannel",
            "_SpecularHighlights",
            "_SrcBlend",
            "_UVSec",
            "_ZWrite"
        };

        public SaveStrategy_Material_ES_4_1(Uri uri)
          : base(uri)
        { }

        public override void Save(MaterialResource resource, ContainerNode root)
        {
            // The file path is the unescaped URI path.
            using (var writer = ES2.Create(Uri.UnescapeDataString(uri.AbsolutePath)))
            {
                // The header comes from the base class with "mat" and 1. The 4_1 loader consumes
                // it with ReadHeader before reading the shader name.
                WriteHeader(writer, "mat", 1);
                writer.Write<string>(resource.Material.shader.name);
                writer.Write<string>(resource.Material.name);
                // Number of blocks that follow: textures, colours and floats.
                writer.Write<byte>((byte)3);

                var returnTexture = new List<string>();
                var resultTexture = new List<UnityTexture2D>();
                // Keeps a texture only when the property exists, holds a Texture2D, and that
                // texture is registered as a resource under root.
                for (int i = 0; i < arrayTexture.Length; i++)
                {
                    if (resource.Material.HasProperty(arrayTexture[i]))
                    {
                        var texture = resource.Material.GetTexture(arrayTexture[i]) as UnityTexture2D;
                        if (texture != null && ResourcesExtention.FindResource(root, texture, false) != null)
                        {
                            returnTexture.Add(arrayTexture[i]);
                            resultTexture.Add(texture);
                        }
                    }
                }
                writer.Write<int>(resultTexture.Count);
                for (int i = 0; i < resultTexture.Count; i++)
                {
                    writer.Write<string>(returnTexture[i]);
                    // Found again for its GUID; the loop above guarantees the result is not null.
                    var textureResource = ResourcesExtention.FindResource(root, resultTexture[i], false);
                    // 16 GUID bytes, then offset, then scale, matching the loader's read order.
                    writer.Write<byte>(textureResource.Guid.ToByteArray());
                    writer.Write<UnityVector2>(resource.Material.GetTextureOffset(returnTexture[i]));
                    writer.Write<UnityVector2>(resource.Material.GetTextureScale(returnTexture[i]));
                }


                var returnColor = new List<string>();
                var resultColor = new List<UnityColor>();
                for (int i = 0; i < arrayColor.Length; i++)
                {
                    // Colours are written for every listed property present, with no filtering by
                    // value.
                    if (resource.Material.HasProperty(arrayColor[i]))
                    {
                        returnColor.Add(arrayColor[i]);
                        resultColor.Add(resource.Material.GetColor(arrayColor[i]));
                    }
                }
                writer.Write<int>(resultColor.Count);
                for (int i = 0; i < resultColor.Count; i++)
                {
                    writer.Write<string>(returnColor[i]);
                    writer.Write<UnityColor>(resultColor[i]);
                }

                var returnFloat = new List<string>();
                var resultFloat = new List<float>();
                for (int i = 0; i < arrayFloat.Length; i++)
                {
                    // Float properties are written by name, including blend and mode settings.
                    if (resource.Material.HasProperty(arrayFloat[i]))
                    {
                        returnFloat.Add(arrayFloat[i]);
                        resultFloat.Add(resource.Material.GetFloat(arrayFloat[i]));
                    }
                }
                writer.Write<int>(resultFloat.Count);
                for (int i = 0; i < resultFloat.Count; i++)
                {
                    writer.Write<string>(returnFloat[i]);
                    writer.Write<float>(resultFloat[i]);
                }

                writer.Save(false);
            }
            // Info is rewritten only after the file exists. Type "MAT", version 1 and a state
            // other than Unexist are what LoadStrategy_Material_ES_4_1.Match checks.
            resource.Info = new ResourceInfo
            {
                state = ResourceState.Available,
                typeName = "MAT",
                version = 1,
                localUri = uri
            };
            // Called last, after both the file and Info are complete.
            Saved();
        }
    }
}
