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
                Material load = new Material(s);
                SceneStudioMaterial ssMaterial = new SceneStudioMaterial(load);
                // The Material itself is passed on, not the wrapper, because the two-argument Read
                // casts its target to Material.
                Read(reader, load);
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
                Material parent = (Material)obj;
                // The shader is looked up by its saved name, so it must be available in the build
                // at load time.
                parent.shader = Shader.Find(reader.reader.ReadString());//Shader name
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
                                parent.SetTexture(propertyName, reader.Read<Texture2D>());
                                parent.SetTextureOffset(propertyName, reader.Read<Vector2>());
                                parent.SetTextureScale(propertyName, reader.Read<Vector2>());
                            }
                            continue;
                        case 1:

                            ////重建ColorProperty
                            var ColorCount = reader.reader.ReadInt32();//Property list size	

                            for (int n = 0; n < ColorCount; n++)
                            {
                                string propertyName = reader.reader.ReadString();//Name of variable
                                parent.SetColor(propertyName, reader.Read<Color>());
                            }
                            continue;
                        case 2:
                            ////重建FloatProperty
                            var FloatCount = reader.reader.ReadInt32();//Property list size	

                            for (int n = 0; n < FloatCount; n++)
                            {
                                string propertyName = reader.reader.ReadString();//Name of variable
                                parent.SetFloat(propertyName, reader.Read<float>());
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
                Material parent = ((SceneStudioMaterial)data).material;
                writer.Write<string>(parent.shader.name);//Shader name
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

                List<string> TexturePropertyNameTemp = new List<string>();
                List<Texture2D> textureTemp = new List<Texture2D>();
                for (int i = 0; i < TexturePropertyName.Length; i++)
                {

                    if (parent.HasProperty(TexturePropertyName[i]))
                    {
                        // The as cast yields null for other texture kinds such as render textures,
                        // so those slots are skipped like empty ones.
                        Texture2D texture = (parent.GetTexture(TexturePropertyName[i]) as Texture2D);
                        if (texture != null)
                        {
                            TexturePropertyNameTemp.Add(TexturePropertyName[i]);
                            textureTemp.Add(parent.GetTexture(TexturePropertyName[i]) as Texture2D);
                        }
                    }
                }

                // A material whose _MainTex holds a texture, with its other listed slots empty or
                // missing, writes 1 and then _MainTex, the texture, its offset and its scale.
                writer.Write<int>(textureTemp.Count);//Property list size	
                for (int i = 0; i < textureTemp.Count; i++)
                {
                    writer.Write<string>(TexturePropertyNameTemp[i]);//Name of variable
                    writer.Write<Texture2D>(textureTemp[i]);//value
                    writer.Write<Vector2>(parent.GetTextureOffset(TexturePropertyNameTemp[i]));
                    writer.Write<Vector2>(parent.GetTextureScale(TexturePropertyNameTemp[i]));
                }

                //颜色属性
                var ColorPropertyName = new string[]
                {
                    "_Color",
                    "_EmissionColor"
                };
                List<string> ColorPropertyNameTemp = new List<string>();
                List<Color> colorTemp = new List<Color>();
                for (int i = 0; i < ColorPropertyName.Length; i++)
                {
                    // Colors are written whenever the property exists, with no check on the value,
                    // and floats below follow the same rule.
                    if (parent.HasProperty(ColorPropertyName[i]))
                    {
                        ColorPropertyNameTemp.Add(ColorPropertyName[i]);
                        colorTemp.Add(parent.GetColor(ColorPropertyName[i]));
                    }
                }

                // A material with both _Color and _EmissionColor writes 2, followed by two name
                // and color pairs.
                writer.Write<int>(colorTemp.Count);//Property list size	
                for (int i = 0; i < colorTemp.Count; i++)
                {
                    writer.Write<string>(ColorPropertyNameTemp[i]);//Name of variable
                    writer.Write<Color>(colorTemp[i]);//value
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
                List<string> FloatPropertyNameTemp = new List<string>();
                List<float> floatTemp = new List<float>();
                for (int i = 0; i < FloatPropertyName.Length; i++)
                {
                    if (parent.HasProperty(FloatPropertyName[i]))
                    {
                        FloatPropertyNameTemp.Add(FloatPropertyName[i]);
                        floatTemp.Add(parent.GetFloat(FloatPropertyName[i]));
                    }
                }

                writer.Write<int>(floatTemp.Count);//Property list size	
                for (int i = 0; i < floatTemp.Count; i++)
                {

                    writer.Write<string>(FloatPropertyNameTemp[i]);//Name of variable
                    // The float pairs end the stream and are what Read's case 2 consumes.
                    writer.Write<float>(floatTemp[i]);//value
                }

            }
        }
    }
