/*
 * Saves and restores a material's shader and a fixed set of texture, color and float properties
 * through Easy Save 2, using SceneStudioMaterial as the stored type. Write emits the shader name,
 * a section count of 3, then textures, colors and floats in that order, each as a count followed
 * by name and value entries. Read walks the same sections by index and applies each value to the
 * material. Properties outside the three name lists are never saved, and because the stream
 * carries no section tags, Read and Write must change together.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 材质类扩展
 */
namespace SceneStudio
{
    /// <summary>
    /// The wrapper type this serializer is registered for, which Read returns around the newly
    /// built material.
    /// </summary>
    public class SceneStudioMaterial
    {
        public Material material;
        public SceneStudioMaterial(){}
        public SceneStudioMaterial(Material _material)
            {
                material = _material;
            }
    }  

    public class EasySaveLoadMaterial : ES2Type
    {
        public EasySaveLoadMaterial() : base(typeof(SceneStudioMaterial)) { }
            public override object Read(ES2Reader reader)
            {
                // Diffuse is only a starting shader, which the two-argument Read replaces with the
                // saved shader name.
                Shader s = Shader.Find("Diffuse");
                Material material = new Material(s);
                SceneStudioMaterial ssMaterial = new SceneStudioMaterial(material);
                // The Material itself is passed on, not the wrapper, because the two-argument Read
                // casts its target to Material.
                Read(reader, material);
                return ssMaterial;
            }

            /*复写构建方法*/
            /// <summary>
            /// 读档方法
            /// </summary>
            /// <param name="reader"></param>
            /// <param name="obj"></param>
            public override void Read(ES2Reader reader, object obj)
            {
                Material material = (Material)obj;
                // The shader is looked up by its saved name, so it must be available in the build
                // at load time.
                material.shader = Shader.Find(reader.reader.ReadString());//Shader name
                // The number of sections that follow, which Write always stores as 3.
                byte propertiesCount = reader.reader.ReadByte();//Property list size
                for (int i = 0; i < propertiesCount; i++)
                {
                    // The section index picks the kind: 0 for textures, 1 for colors and 2 for
                    // floats. A count above 3 reaches no case, so nothing is read for the extra
                    // sections.
                    switch (i)
                    {
                        case 0:
                            //重建TextureProperty
                            var TextureCount = reader.reader.ReadInt32();//Property list size	
                            for (int n = 0; n < TextureCount; n++)
                            {
                                string propertyName = reader.reader.ReadString();//Name of variable
                                // Each texture entry is read as name, texture, offset and scale,
                                // the same order Write uses.
                                material.SetTexture(propertyName, reader.Read<Texture2D>());
                                material.SetTextureOffset(propertyName, reader.Read<Vector2>());
                                material.SetTextureScale(propertyName, reader.Read<Vector2>());
                            }
                            continue;
                        case 1:

                            ////重建ColorProperty
                            var ColorCount = reader.reader.ReadInt32();//Property list size	

                            for (int n = 0; n < ColorCount; n++)
                            {
                                string propertyName = reader.reader.ReadString();//Name of variable
                                material.SetColor(propertyName, reader.Read<Color>());
                            }
                            continue;
                        case 2:
                            ////重建FloatProperty
                            var FloatCount = reader.reader.ReadInt32();//Property list size	

                            for (int n = 0; n < FloatCount; n++)
                            {
                                string propertyName = reader.reader.ReadString();//Name of variable
                                material.SetFloat(propertyName, reader.Read<float>());
                            }
                            continue;
                    }
                }
            }

            /// <summary>
            /// 存档方法
            /// </summary>
            /// <param name="data"></param>
            /// <param name="writer"></param>
            public override void Write(object data, ES2Writer writer)
            {
                // Only the wrapped material is saved, since the wrapper holds nothing else.
                Material material = ((SceneStudioMaterial)data).material;
                writer.Write<string>(material.shader.name);//Shader name
                // This count matches the three sections written below and the three cases Read
                // handles.
                writer.Write<byte>(3);//Property list size	
                // Texture slots considered for saving, each written only if the material has it
                // and it holds a Texture2D.
                var TexturePropertyName = new string[]
                {
                    "_BumpMap",
                    "_DetailAlbedoMap",
                    "_DetailMask",
                    "_DetailNormalMap",
                    "_EmissionMap",
                    "_MainTex",
                    "_MetallicGlossMap",
                    "_OcclusionMap",
                    "_ParallaxMap",
                };

                List<string> savedTextureNames = new List<string>();
                List<Texture2D> savedTextures = new List<Texture2D>();
                for (int i = 0; i < TexturePropertyName.Length; i++)
                {

                    if (material.HasProperty(TexturePropertyName[i]))
                    {
                        // The as cast yields null for other texture kinds such as render textures,
                        // so those slots are skipped like empty ones.
                        Texture2D texture = (material.GetTexture(TexturePropertyName[i]) as Texture2D);
                        if (texture != null)
                        {
                            savedTextureNames.Add(TexturePropertyName[i]);
                            savedTextures.Add(material.GetTexture(TexturePropertyName[i]) as Texture2D);
                        }
                    }
                }

                // A material whose _MainTex holds a texture, with its other listed slots empty or
                // missing, writes 1 and then _MainTex, the texture, its offset and its scale.
                writer.Write<int>(savedTextures.Count);//Property list size	
                for (int i = 0; i < savedTextures.Count; i++)
                {
                    writer.Write<string>(savedTextureNames[i]);//Name of variable
                    writer.Write<Texture2D>(savedTextures[i]);//value
                    writer.Write<Vector2>(material.GetTextureOffset(savedTextureNames[i]));
                    writer.Write<Vector2>(material.GetTextureScale(savedTextureNames[i]));
                }

                //颜色属性
                var ColorPropertyName = new string[]
                {
                    "_Color",
                    "_EmissionColor"
                };
                List<string> savedColorNames = new List<string>();
                List<Color> savedColors = new List<Color>();
                for (int i = 0; i < ColorPropertyName.Length; i++)
                {
                    // Colors are written whenever the property exists, with no check on the value,
                    // and floats below follow the same rule.
                    if (material.HasProperty(ColorPropertyName[i]))
                    {
                        savedColorNames.Add(ColorPropertyName[i]);
                        savedColors.Add(material.GetColor(ColorPropertyName[i]));
                    }
                }

                // A material with both _Color and _EmissionColor writes 2, followed by two name
                // and color pairs.
                writer.Write<int>(savedColors.Count);//Property list size	
                for (int i = 0; i < savedColors.Count; i++)
                {
                    writer.Write<string>(savedColorNames[i]);//Name of variable
                    writer.Write<Color>(savedColors[i]);//value
                }

                //浮点属性
                var FloatPropertyName = new string[]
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
                // Names and values are gathered into parallel lists so the count can be written
                // before the entries.
                List<string> savedFloatNames = new List<string>();
                List<float> savedFloats = new List<float>();
                for (int i = 0; i < FloatPropertyName.Length; i++)
                {
                    if (material.HasProperty(FloatPropertyName[i]))
                    {
                        savedFloatNames.Add(FloatPropertyName[i]);
                        savedFloats.Add(material.GetFloat(FloatPropertyName[i]));
                    }
                }

                writer.Write<int>(savedFloats.Count);//Property list size	
                for (int i = 0; i < savedFloats.Count; i++)
                {

                    writer.Write<string>(savedFloatNames[i]);//Name of variable
                    // The float pairs end the stream and are what Read's case 2 consumes.
                    writer.Write<float>(savedFloats[i]);//value
                }

            }
        }
    }
