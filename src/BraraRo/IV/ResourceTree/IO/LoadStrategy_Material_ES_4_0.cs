/*
 * Builds a Unity material from a local file in this format and reports it loaded only once every
 * texture it refers to is ready. Load opens the file, and the protected Load(root, reader) reads
 * the header, the shader, the name and then the texture, colour and float blocks in a fixed order.
 * It finishes by setting blend state from "_Mode". Texture resources that are not yet initialised
 * are started and counted in Counter, and each one decrements it when it completes. Loaded fires
 * when Finish is true and Counter is zero, whichever of the two becomes true last.
 */
namespace BraraRo.IV.ResourceTree.IO
{
    using System;
    using ES2 = ES2Reader;
    using IOReader = System.IO.BinaryReader;
    using UnityMaterial = UnityEngine.Material;
    using UnityObject = UnityEngine.Object;
    using UnityShader = UnityEngine.Shader;
    using UnityTexture2D = UnityEngine.Texture2D;
    using UnityVector2 = UnityEngine.Vector2;

    public class LoadStrategy_Material_ES_4_0 : LoadStrategy<MaterialResource>
    {
        /// <summary>
        /// Chooses this strategy for material resources whose URI scheme is
        /// exactly "file".
        /// </summary>
        public static Predicate<IResourceNode> Match = resource =>
          resource is MaterialResource &&
          resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";

        /// <summary>
        /// Number of texture loads started by Load that have not yet called back. Change it only
        /// through Counter so that the completion check runs.
        /// </summary>
        protected int counter = 0;
        protected bool finish = false;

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

        public LoadStrategy_Material_ES_4_0(Uri uri)
          : base(uri)
        { }

        /// <summary>
        /// Every write re-checks the completion rule, so the last texture callback raises Loaded if
        /// parsing is already done. Example: two pending textures give 2, and setting Finish while
        /// it is 2 does nothing. The callbacks then take it to 1 and then 0, and 0 calls Loaded.
        /// </summary>
        protected int Counter
        {
            get { return counter; }
            set
            {
                counter = value;
                if (finish && counter == 0)
                    Loaded();
            }
        }

        /// <summary>
        /// Setting this true raises Loaded at once if no texture is pending; otherwise the last
        /// Counter decrement raises it.
        /// </summary>
        public bool Finish
        {
            get { return finish; }
            protected set
            {
                finish = value;
                if (finish && counter == 0)
                    Loaded();
            }
        }

        public override void Load(MaterialResource resource, ContainerNode root)
        {
            // The path is unescaped so that percent-encoded characters such as %20 become the real
            // characters of the file name.
            using (var reader = ES2.Create(Uri.UnescapeDataString(uri.AbsolutePath)))
            {
                resource.Material = Load(root, reader);
            }
            // This is set only after resource.Material is assigned and the reader is disposed, so
            // Loaded cannot be raised before the material exists.
            Finish = true;
        }

        /// <summary>
        /// Fields are read strictly in sequence, so any read that is skipped or added shifts
        /// everything after it.
        /// </summary>
        protected UnityMaterial Load(ContainerNode root, ES2 reader)
        {
            // Skips three leading header strings without checking their values.
            reader.Read<string>();
            reader.Read<string>();
            reader.Read<string>();
            // Reads the shader name, then the material name, then one byte giving how many
            // property blocks follow.
            var material = new UnityMaterial(UnityShader.Find(reader.reader.ReadString()));
            material.name = reader.reader.ReadString();
            var propertyCount = reader.reader.ReadByte();

            for (int i = 0; i < propertyCount; i++)
            {
                // The loop index picks the block: 0 is textures, 1 is colours and 2 is floats.
                // Indices past 2 read nothing, and a count below 3 leaves the later blocks unread.
                switch (i)
                {
                    case 0:
                        var texturesCount = reader.reader.ReadInt32();
                        for (int j = 0; j < texturesCount; j++)
                        {
                            var propertyName = reader.reader.ReadString();
                            // The GUID is stored as a byte array, and new Guid(byte[]) requires
                            // exactly 16 bytes, the length Guid.ToByteArray produces.
                            var guid = new Guid(reader.ReadArray<byte>());
                            // Textures are looked up by ID under the "studio" child of root.
                            var textureResource = root["studio"].FindNodeByID<TextureResource>(guid, true);
                            var textureOffset = reader.Read<UnityVector2>();
                            var textureScale = reader.Read<UnityVector2>();
                            if (textureResource != null)
                            {
                                // An uninitialised texture is started here and attached later in
                                // the callback. The lambda captures this iteration's propertyName
                                // and the material.
                                if (!textureResource.Initialized)
                                {
                                    textureResource.Load(root);
                                    // The counter is raised before WaitResource is registered, so
                                    // each callback's decrement follows its own increment even if
                                    // the callback runs at once.
                                    ++Counter;
                                    textureResource.WaitResource(o =>
                                    {
                                        // On failure the texture slot is left unchanged, but the
                                        // counter is still decremented so that loading can
                                        // complete.
                                        if (o.success)
                                            material.SetTexture(propertyName, textureResource.Texture2D);
                                        --Counter;
                                    });
                                }
                                else
                                    material.SetTexture(propertyName, textureResource.Texture2D);
                                // Offset and scale are applied now, even when the texture itself
                                // arrives later.
                                material.SetTextureOffset(propertyName, textureOffset);
                                material.SetTextureScale(propertyName, textureScale);
                            }
                        }
                        break;

                    case 1:
                        var colorsCount = reader.reader.ReadInt32();
                        for (int j = 0; j < colorsCount; j++)
                        {
                            var propertyName = reader.reader.ReadString();
                            var value = reader.Read<UnityEngine.Color>();
                            material.SetColor(propertyName, value);
                            // && binds tighter than ||, so emission is enabled when
                            // "_EmissionColor" has any channel above 0.1/255 (about 0.00039), or
                            // when RealtimeEmissive is already set. For example, (0.5, 0, 0, 1)
                            // has a max component of 0.5 and turns emission on.
                            if (propertyName == "_EmissionColor" && value.maxColorComponent > (0.1f / 255.0f) || ((int)material.globalIlluminationFlags & (int)UnityEngine.MaterialGlobalIlluminationFlags.RealtimeEmissive) > 0)
                            {
                                material.EnableKeyword("_EMISSION");
                                // This assignment replaces any other global illumination flags
                                // with RealtimeEmissive alone.
                                material.globalIlluminationFlags = UnityEngine.MaterialGlobalIlluminationFlags.RealtimeEmissive;
                            }
                        }
                        break;

                    case 2:
                        var floatCount = reader.reader.ReadInt32();
                        for (int j = 0; j < floatCount; j++)
                        {
                            var propertyName = reader.reader.ReadString();
                            // Each float is set under whatever name the file gives.
                            material.SetFloat(propertyName, reader.Read<float>());
                        }
                        break;

                    default:
                        break;
                }
            }

            // Runs after all floats are read, so the stored "_Mode" decides the outcome. Shaders
            // without "_Mode" keep exactly what the file set.
            if (material.HasProperty("_Mode"))
            {
                // The float is truncated to int, so 1.0 selects case 1. Modes 0, 2 and any other
                // value change nothing here.
                switch ((int)material.GetFloat("_Mode"))
                {
                    case 0:
                        break;

                    // Cutout: One/Zero blending with depth writes, only the alpha-test keyword on,
                    // and the alpha-test render queue.
                    case 1:
                        material.SetOverrideTag("RenderType", "TransparentCutout");
                        material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                        material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                        material.SetInt("_ZWrite", 1);
                        material.EnableKeyword("_ALPHATEST_ON");
                        material.DisableKeyword("_ALPHABLEND_ON");
                        material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                        material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.AlphaTest;
                        break;

                    case 2:
                        break;

                    // Premultiplied transparency: One/OneMinusSrcAlpha blending, no depth writes,
                    // only the premultiply keyword on, and the transparent render queue.
                    case 3:
                        material.SetOverrideTag("RenderType", "Transparent");
                        material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                        material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                        material.SetInt("_ZWrite", 0);
                        material.DisableKeyword("_ALPHATEST_ON");
                        material.DisableKeyword("_ALPHABLEND_ON");
                        material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                        material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
                        break;

                    default:
                        break;
                }
            }

            // Returned straight away; textures that are still loading are filled in later by their
            // callbacks.
            return material;
        }
    }
}
