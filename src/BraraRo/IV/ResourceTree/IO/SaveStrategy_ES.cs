/*
 * Base for savers of ES2-format projects: derived savers write a short text header, then custom
 * data values identified by type id. A value given by type name is mapped to its id through
 * CustomDataTypeHelper.TypeDic, and WriteById chooses the encoding per id: plain values, single
 * resource or object references as guids, or lists written as a count followed by their elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraRo.IV.Common;
using BraraRo.IV.RuntimeData;
using UnityEngine;

namespace BraraRo.IV.ResourceTree.IO
{
    /// <summary>
    /// 保存ES格式工程的基类
    /// </summary>
    public abstract class SaveStrategy_ES<T> : SaveStrategy<T> where T : IResourceNode
    {
        public SaveStrategy_ES(Uri uri)
            : base(uri)
        {
        }

        #region WriteHeader

        /// <summary>
        /// 写入保存文件头部
        /// </summary>
        protected void WriteHeader(ES2Writer writer, string fileType, int version)
        {
            // The signature is the first three letters of fileType in upper case and the version
            // is padded to two digits, so fileType scene with version 4 writes SENSE.SCE.04;
            // fileType needs at least three characters or Substring throws.
            string sign = fileType.Substring(0, 3).ToUpper();
            string verStr = version.ToString("00");
            string result = string.Format("SENSE.{0}.{1}", sign, verStr);
            writer.WriteRaw(System.Text.Encoding.Default.GetBytes(result));
        }

        #endregion

        #region SaveUntypedValue

        /// <summary>
        /// 自定义类型写入
        /// </summary>
        protected void SaveUntypedValue(ES2Writer writer, string typename, object value)
        {
            // FirstOrDefault returns the default pair, key 0 with a null value, when no registered
            // type has this name, and that pair is what the check compares against.
            var kv = CustomDataTypeHelper.TypeDic.FirstOrDefault(x => x.Value.name == typename);
            //先验证typeName是否存在对应数据类型
            if (kv.Equals(default(KeyValuePair<int, IDataTypeDescription>)))
            {
                // An unknown type logs a warning and writes nothing for the value.
                Debug.LogWarning("save unsupported type");
                return;
            }
            WriteById(writer, kv.Key, value);
        }

        /// <summary>
        /// 自定义类型写入
        /// </summary>
        protected void SaveUntypedValue(ES2Writer writer, int typeId, object value)
        {
            //先验证typeId是否存在对应数据类型
            if (!CustomDataTypeHelper.TypeDic.ContainsKey(typeId))
            {
                // An id missing from TypeDic logs a warning and writes nothing.
                Debug.LogWarning("save unsupported type");
                return;
            }
            WriteById(writer, typeId, value);
        }

        /// <summary>
        /// 用id标记写入自定义类型
        /// </summary>
        public void WriteById(ES2Writer writer, int id, object value)
        {
            // Ids 1 to 8 go through the writer's own Write; ids 9 to 12 and 20 store one reference
            // as its guid, with Guid.Empty for null; ids outside 1 to 21 write nothing.
            switch (id)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    writer.Write(value);
                    break;
                case 9:
                case 10:
                case 11:
                case 12:
                    if (value == null)
                    {
                        writer.Write(System.Guid.Empty);
                    }
                    else
                    {
                        writer.Write((value as ResourceNode).Guid);
                    }

                    break;
                case 13:
                    // List ids write the element count first and then each element, so a list of
                    // two strings gives 2 followed by the two strings.
                    var len5 = (value as ObservableList<string>).Count;
                    writer.Write(len5);
                    for (int i = 0; i < len5; i++)
                    {
                        writer.Write((value as ObservableList<string>)[i]);
                    }

                    break;
                case 14:
                    var len6 = (value as ObservableList<float>).Count;
                    writer.Write(len6);
                    for (int i = 0; i < len6; i++)
                    {
                        writer.Write((value as ObservableList<float>)[i]);
                    }

                    break;
                case 15:
                    var len7 = (value as ObservableList<Color>).Count;
                    writer.Write(len7);
                    for (int i = 0; i < len7; i++)
                    {
                        writer.Write((value as ObservableList<Color>)[i]);
                    }

                    break;
                case 16:
                    // Ids 16 to 19 write each listed resource by its guid.
                    var len8 = (value as ObservableList<SceneResource>).Count;
                    writer.Write(len8);
                    for (int i = 0; i < len8; i++)
                    {
                        writer.Write((value as ObservableList<SceneResource>)[i].Guid);
                    }

                    break;
                case 17:
                    var len9 = (value as ObservableList<TextureResource>).Count;
                    writer.Write(len9);
                    for (int i = 0; i < len9; i++)
                    {
                        writer.Write((value as ObservableList<TextureResource>)[i].Guid);
                    }

                    break;
                case 18:
                    var len10 = (value as ObservableList<MaterialResource>).Count;
                    writer.Write(len10);
                    for (int i = 0; i < len10; i++)
                    {
                        writer.Write((value as ObservableList<MaterialResource>)[i].Guid);
                    }

                    break;
                case 19:
                    var len11 = (value as ObservableList<FileResource>).Count;
                    writer.Write(len11);
                    for (int i = 0; i < len11; i++)
                    {
                        writer.Write((value as ObservableList<FileResource>)[i].Guid);
                    }

                    break;
                case 20:
                    if (value == null)
                    {
                        writer.Write(System.Guid.Empty);
                    }
                    else
                    {
                        writer.Write((value as ObjectData).Guid);
                    }

                    break;
                case 21:
                    var len12 = (value as ObservableList<ObjectData>).Count;
                    writer.Write(len12);
                    for (int i = 0; i < len12; i++)
                    {
                        // Id 21 writes Guid.Empty for a null entry, so the count written earlier
                        // still matches the number of guids.
                        if ((value as ObservableList<ObjectData>)[i] != null)
                        {
                            writer.Write((value as ObservableList<ObjectData>)[i].Guid);
                        }
                        else
                        {
                            writer.Write(System.Guid.Empty);
                        }
                    }

                    break;
            }
        }

        #endregion
    }
}
