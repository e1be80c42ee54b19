/*
 * Maps integer ids to descriptions of the value types a custom field may hold, and builds fields
 * or field templates for a type given by id or by name. The table is filled lazily: the first read
 * of TypeDic runs Init, so no setup call is needed before any lookup. Each entry carries a type
 * name written in the form Type.ToString() returns, which lets IsTypeSupported test a runtime Type
 * directly. Entries flagged as lists are the ObservableList variants, and IsSubTypeSupported skips
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BraraRo.IV.RuntimeData;
using BraraRo.IV.ResourceTree;

namespace BraraRo.IV.Common
{
    /// <summary>
    /// 自定义数据类型帮助类
    /// </summary>
    public class CustomDataTypeHelper
    {
        /// <summary>
        /// 自定义数据类型字典
        /// </summary>
        public static Dictionary<int, IDataTypeDescription> TypeDic
        {
            get
            {
                // Init sets init to true at its end, so later reads return the same dictionary
                // without rebuilding it.
                if (init == false)
                    Init();
                return typeDic;
            }
        }
        /// <summary>
        /// 是否已经初始化
        /// </summary>
        public static bool init = false;
        /// <summary>
        /// 自定义数据类型字典
        /// 请勿动态修改，影响Json序列化功能
        /// </summary>
        static private Dictionary<int, IDataTypeDescription> typeDic = new Dictionary<int, IDataTypeDescription>();
        /// <summary>
        /// 初始化
        /// </summary>
        static private void Init()
        {
            // Clearing first lets a rebuild run after init is reset, since Add would throw on an
            // id that is already present.
            typeDic.Clear();
            // The ids are the keys the int overloads look up, and the names are what the string
            // overloads and the Supported checks compare against, so both must match exactly.
            typeDic.Add(1, new DataType<string>("System.String", false));
            typeDic.Add(2, new DataType<float>("System.Single", false));
            typeDic.Add(3, new DataType<bool>("System.Boolean", false));
            typeDic.Add(4, new DataType<Vector2>("UnityEngine.Vector2", false));
            typeDic.Add(5, new DataType<Vector3>("UnityEngine.Vector3", false));
            typeDic.Add(6, new DataType<Vector4>("UnityEngine.Vector4", false));
            typeDic.Add(7, new DataType<Quaternion>("UnityEngine.Quaternion", false));
            typeDic.Add(8, new DataType<Color>("UnityEngine.Color", false));
            typeDic.Add(9, new DataType<SceneResource>("BraraRo.IV.ResourceTree.SceneResource", false));
            typeDic.Add(10, new DataType<TextureResource>("BraraRo.IV.ResourceTree.TextureResource", false));
            typeDic.Add(11, new DataType<MaterialResource>("BraraRo.IV.ResourceTree.MaterialResource", false));
            typeDic.Add(12, new DataType<FileResource>("BraraRo.IV.ResourceTree.FileResource", false));
            // From here the second argument is true, marking list types that IsSubTypeSupported
            // rejects.
            typeDic.Add(13, new DataType<ObservableList<string>>("BraraRo.IV.Common.ObservableList`1[System.String]", true));
            typeDic.Add(14, new DataType<ObservableList<float>>("BraraRo.IV.Common.ObservableList`1[System.Single]", true));
            typeDic.Add(15, new DataType<ObservableList<Color>>("BraraRo.IV.Common.ObservableList`1[UnityEngine.Color]", true));
            typeDic.Add(16, new DataType<ObservableList<SceneResource>>("BraraRo.IV.Common.ObservableList`1[BraraRo.IV.ResourceTree.SceneResource]", true));
            typeDic.Add(17, new DataType<ObservableList<TextureResource>>("BraraRo.IV.Common.ObservableList`1[BraraRo.IV.ResourceTree.TextureResource]", true));
            typeDic.Add(18, new DataType<ObservableList<MaterialResource>>("BraraRo.IV.Common.ObservableList`1[BraraRo.IV.ResourceTree.MaterialResource]", true));
            typeDic.Add(19, new DataType<ObservableList<FileResource>>("BraraRo.IV.Common.ObservableList`1[BraraRo.IV.ResourceTree.FileResource]", true));
            // ObjectData takes id 20, after the list entries, and its list form takes 21.
            typeDic.Add(20, new DataType<BraraRo.IV.RuntimeData.ObjectData>("BraraRo.IV.RuntimeData.ObjectData", false));
            typeDic.Add(21, new DataType<ObservableList<RuntimeData.ObjectData>>("BraraRo.IV.Common.ObservableList`1[BraraRo.IV.RuntimeData.ObjectData]", true));
            init = true;
        }
        /// <summary>
        /// 检查类型是否被支持
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        static public bool IsTypeSupported(Type type)
        {
            // Linear scan over all entries comparing names; typeof(Vector3).ToString() gives
            // "UnityEngine.Vector3", which matches id 5. A type outside the table, such as int,
            // yields false.
            return TypeDic.Values.FirstOrDefault(x => x.name == type.ToString()) != null;
        }
        /// <summary>
        /// 检查元素类型是否被支持
        /// </summary>
        static public bool IsSubTypeSupported(Type type)
        {
            // Same scan, but list entries never count: typeof(ObservableList<string>) matches id
            // 13 and is rejected because isList is true, while typeof(string) passes via id 1.
            return TypeDic.Values.FirstOrDefault(x => x.name == type.ToString() && x.isList == false) != null;
        }
        /// <summary>
        /// 获得自定义字段
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        static public ICustomField GetCustomField(string name)
        {
            // The name must be the exact full type name. An unknown name logs a warning and
            // returns null, so callers must check for null.
            var type = TypeDic.Values.FirstOrDefault(x => x.name == name);
            if (type != null)
                return type.GetCustomField();
            Debug.LogWarning("Not exist type name");
            return null;
        }
        /// <summary>
        /// 获得自定义字段
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        static public ICustomField GetCustomField(int id)
        {
            IDataTypeDescription typeDescription;
            // Direct key lookup; an id outside 1 to 21, such as 0 or 22, logs the same warning and
            // returns null.
            if (TypeDic.TryGetValue(id, out typeDescription))
                return typeDescription.GetCustomField();
            Debug.LogWarning("Not exist type name");
            return null;
        }
        /// <summary>
        /// 获得自定义字段模版
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        static public ICustomFieldTemplate GetCustomFieldTemplate(string name)
        {
            // Same name match and null-on-miss rule as GetCustomField(string).
            var type = TypeDic.Values.FirstOrDefault(x => x.name == name);
            if (type != null)
                return type.GetCustomFieldTemplate();
            Debug.LogWarning("Not exist type name");
            return null;
        }
        /// <summary>
        /// 获得自定义字段模版
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        static public ICustomFieldTemplate GetCustomFieldTemplate(int id)
        {
            IDataTypeDescription typeDescription;
            if (TypeDic.TryGetValue(id, out typeDescription))
                return typeDescription.GetCustomFieldTemplate();
            Debug.LogWarning("Not exist type name");
            return null;
        }
    }
}
