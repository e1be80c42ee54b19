/*
 * Builds a Unity material from version 1 "MAT" data fetched as bytes, and signals it loaded only
 * when all referenced textures are ready. Load hands the URI to WWWBytesReader, whose callback
 * runs Load(root, reader). That method reads the base-class header, then the shader, name,
 * texture, colour and float blocks, and then applies blend state from "_Mode". Pending texture
 * loads are counted in Counter. Loaded fires once Finish is true and Counter is back at zero, in
 * either order.
 */
namespace BraraRo.IV.ResourceTree.IO
{
    using System;
    using Common;
    using ES2 = ES2Reader;
    using UnityMaterial = UnityEngine.Material;
    using UnityMatFlag = UnityEngine.MaterialGlobalIlluminationFlags;
    using UnityObject = UnityEngine.Object;
    using UnityShader = UnityEngine.Shader;
    using UnityTexture2D = UnityEngine.Texture2D;
    using UnityVector2 = UnityEngine.Vector2;

    public class LoadStrategy_Material_ES_4_1 : LoadStrategy_ES<MaterialResource>
    {
        /// <summary>
        /// Selected by the resource's Info rather than its URI: the state must not be Unexist, the
        /// version must be 1 and the type name must be "MAT". These are the values the 4_1 saver
        /// records.
        /// </summary>
        public static Predicate<IResourceNode> Match = resource =>
          resource is MaterialResource &&
          resource.Info.state != ResourceState.Unexist &&
          resource.Info.version == 1 &&
          resource.Info.typeName == "MAT";

        /// <summary>
        /// Texture loads still awaiting their callback. Always change it through Counter so that
        /// completion is checked.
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

        public LoadStrategy_Material_ES_4_1(Uri uri)
          : base(uri)
        { }

        /// <summary>
        /// Each change re-tests Finish and zero, so the final decrement after parsing is what
        /// raises Loaded. Example: 1 pending, Finish set (no effect), the callback brings it to 0,
        /// and Loaded is called.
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
        /// Once true, Loaded fires immediately if Counter is already 0.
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

        /// <summary>
        /// No scheme check is made here; any URI is passed to WWWBytesReader, and parsing happens
        /// in its callback.
        /// </summary>
        public override void Load(MaterialResource resource, ContainerNode root)
        {
            Action<byte[]> callback = (bytes) =>
            {
                using (var reader = ES2.Create(bytes, new ES2Settings()))
                {
                    resource.Material = Load(root, reader);
                }
                // Set after the material is stored and the reader disposed, so completion can
                // never precede the material.
                Finish = true;
            };
            Singleton<WWWBytesReader>.Instance.Load(uri, callback);
        }

        protected UnityMaterial Load(ContainerNode root, ES2 reader)
        {
            // Consumes the base-class header; the shader name must come right after it.
            ReadHeader(reader);
            
            var material = new UnityMaterial(UnityShader.Find(reader.reader.ReadString()));
            material.name = reader.reader.ReadString();
            // One byte giving the number of property blocks, read as 0 to 255.
            var propertyCount = reader.reader.ReadByte();

            for (int i = 0; i < propertyCount; i++)
            {
                // Block 0 is textures, 1 is colours and 2 is floats. Higher indices read nothing,
                // and a count below 3 skips the later blocks.
                switch (i)
                {
                    case 0:
                        var texturesCount = reader.reader.ReadInt32();
                        for (int j = 0; j < texturesCount; j++)
                        {
                            var propertyName = reader.reader.ReadString();
                            // Rebuilds the texture ID from its 16 stored bytes; any other length
                            // makes the Guid constructor throw.
                            var guid = new Guid(reader.ReadArray<byte>());
                            // Searches the "studio" subtree of root for a TextureResource with
                            // that ID.
                            var textureResource = root["studio"].FindNodeByID<TextureResource>(guid, true);
                            var textureOffset = reader.Read<UnityVector2>();
                            var textureScale = reader.Read<UnityVector2>();
                            if (textureResource != null)
                            {
                                // A texture that is not yet ready is loaded now and set on the
                                // material from the callback, which captures this iteration's
                                // propertyName.
                                if (!textureResource.Initialized)
                                {
                                    textureResource.Load(root);
                                    // Raised before waiting, so a callback that runs immediately
                                    // still balances its own increment.
                                    ++Counter;
                                    textureResource.WaitResource(o =>
                                    {
                                        // A failed texture leaves the property unchanged, but the
                                        // count still drops so that Loaded is not blocked.
                                        if (o.success)
                                            material.SetTexture(propertyName, textureResource.Texture2D);
                                        --Counter;
                                    });
                                }
                                else
                                    material.SetTexture(propertyName, textureResource.Texture2D);
                                // Offset and scale are set immediately, independent of when the
                                // texture arrives.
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
                            // This reads as (emission colour above 0.1/255 in some channel) OR
                            // (RealtimeEmissive already set). Example: _EmissionColor (0, 0, 0.2,
                            // 1) has a max of 0.2, so _EMISSION is turned on.
                            if (propertyName == "_EmissionColor" && value.maxColorComponent > (0.1f / 255.0f) || (material.globalIlluminationFlags & UnityMatFlag.RealtimeEmissive) > 0)
                            {
                                material.EnableKeyword("_EMISSION");
                                // Overwrites all global illumination flags with RealtimeEmissive
                                // only.
                                material.globalIlluminationFlags = UnityMatFlag.RealtimeEmissive;
                            }
                        }
                        break;

                    case 2:
                        var floatCount = reader.reader.ReadInt32();
                        for (int j = 0; j < floatCount; j++)
                        {
                            var propertyName = reader.reader.ReadString();
                            // Sets each float under the name stored in the data.
                            material.SetFloat(propertyName, reader.Read<float>());
                        }
                        break;

                    default:
                        break;
                }
            }

            // Evaluated after every float is applied, so the loaded "_Mode" value decides the
            // blend setup.
            if (material.HasProperty("_Mode"))
            {
                // The cast truncates the float: 3.0 selects case 3, while 0, 2 and unknown values
                // leave blending as the data set it.
                switch ((int)material.GetFloat("_Mode"))
                {
                    case 0:
                        break;

                    // Alpha-test setup: One/Zero blending, depth writes on, _ALPHATEST_ON only,
                    // and the AlphaTest queue.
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

                    // Premultiplied alpha: One/OneMinusSrcAlpha blending, depth writes off,
                    // _ALPHAPREMULTIPLY_ON only, and the Transparent queue.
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

            // Textures still downloading are attached to this same instance when their callbacks
            // run.
            return material;
        }
    }
}
