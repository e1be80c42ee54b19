/*
 * Writes a material to a local file in the layout LoadStrategy_Material_ES_4_0 reads back. The
 * layout is three header strings, the shader name, the material name, a block count of 3, and then
 * the texture, colour and float blocks. Each block first collects the listed property names the
 * material actually has, then writes a count followed by the entries, so each count always matches
 * what follows. Saved is called only after the writer has saved and been disposed.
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

    public class SaveStrategy_Material_ES_4_0 : SaveStrategy<MaterialResource>
    {
        /// <summary>
        /// Matches material resources whose URI scheme is "file".
        /// </summary>
        public static new Predicate<IResourceNode> Match = resource =>
          resource is MaterialResource &&
          resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";

        /// <summary>
        /// Only these texture properties are ever saved; any other texture on the material is
        /// dropped.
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
        /// Includes "_Mode" and the blend values so the loader can rebuild blend state from them.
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

        public SaveStrategy_Material_ES_4_0(Uri uri)
          : base(uri)
        { }

        public override void Save(MaterialResource resource, ContainerNode root)
        {
            // The URI path is unescaped to get the real file name, for example %20 becomes a
            // space.
            using (var writer = ES2.Create(Uri.UnescapeDataString(uri.AbsolutePath)))
            {
                // The loader reads and discards these three strings.
                writer.Write<string>("STUDIO");
                writer.Write<string>("Material");
                writer.Write<string>("4.0");
                writer.Write<string>(resource.Material.shader.name);
                writer.Write<string>(resource.Material.name);
                // Number of property blocks that follow; the loader reads only this many blocks.
                writer.Write<byte>((byte)3);

                var returnTexture = new List<string>();
                var resultTexture = new List<UnityTexture2D>();
                // A texture is kept only if the property exists, its value is a Texture2D, and
                // that texture has a resource under root. Otherwise the property is left out
                // entirely.
                for (int i = 0; i < arrayTexture.Length; i++) {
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
                    // Looked up again to get the GUID; the filter above already ensured it is not
                    // null.
                    var textureResource = ResourcesExtention.FindResource(root, resultTexture[i], false);
                    // Writes the GUID's 16 bytes as an array, which the loader turns back into a
                    // Guid.
                    writer.Write<byte>(textureResource.Guid.ToByteArray());
                    // Offset is written before scale, the order in which the loader reads them
                    // back.
                    writer.Write<UnityVector2>(resource.Material.GetTextureOffset(returnTexture[i]));
                    writer.Write<UnityVector2>(resource.Material.GetTextureScale(returnTexture[i]));
                }


                var returnColor = new List<string>();
                var resultColor = new List<UnityColor>();
                for (int i = 0; i < arrayColor.Length; i++)
                {
                    // Every listed colour the material has is written, whatever its value.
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
                    // Every listed float the material has is written, paired with its name.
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

            Saved();
        }
    }
}
