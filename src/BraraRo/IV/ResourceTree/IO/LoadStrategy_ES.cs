/*
 * Reads typed values out of an Easy Save 2 binary stream for subclasses that rebuild resource
 * trees or scenes. A caller first moves the stream past the header, then calls ReadUntypedValue
 * once per stored value, either with a type id or with a type name that is looked up in
 * CustomDataTypeHelper.TypeDic. Both paths go to ReadById, which reads plain values, lists, GUID
 * references resolved against the root node, or ObjectData components searched under the given
 * GameObject. The values have to be read in the same order and with the same type ids they were
 * written with, since nothing in the stream marks where one value ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BraraRo.IV.Common;

namespace BraraRo.IV.ResourceTree.IO
{
    /// <summary>
    /// Base for loaders that share the same value format; subclasses supply the rest of the loading
    /// logic required by LoadStrategy.
    /// </summary>
    public abstract class LoadStrategy_ES<T> : LoadStrategy<T> where T : IResourceNode
    {
        public LoadStrategy_ES(Uri uri) : base(uri) { }

        
        // 跳过零时文件头
        protected void ReadHeader(ES2Reader reader)
        {
            // Moves the stream to byte 12 no matter where it is now, so this must run before any
            // value is read, and running it again rewinds to the first value.
            reader.reader.BaseStream.Position = 4 * 3;
        }
        
        /// <summary>
        /// Finds the type id for a type name and reads by that id; gameObject is passed on only
        /// along this path, so only name-based reads can resolve ids 20 and 21.
        /// </summary>
        protected object ReadUntypedValue(ES2Reader reader, string typeName, ContainerNode root, GameObject gameObject = null)
        {
            // When several entries share the name, the first one the dictionary enumerates is
            // used.
            var pair = CustomDataTypeHelper.TypeDic.FirstOrDefault(x => x.Value.name == typeName);
            // A missing match returns the default pair (key 0, null value), and this check uses
            // that to detect it.
            if (pair.Equals(default(KeyValuePair<int, IDataTypeDescription>)))
            {
                Debug.LogWarning("Read unsupported type");
                // Returns without reading, so the stream position does not move; a caller that
                // goes on reading will be off by this value's bytes.
                return null;
            }
            return ReadById(reader, pair.Key, root, gameObject);
        }
        
        
        /// <summary>
        /// Id-based read with no GameObject, so id 20 always yields null and id 21 yields a list
        /// made only of nulls, although both still consume their GUIDs.
        /// </summary>
        protected object ReadUntypedValue(ES2Reader reader, int typeId, ContainerNode root)
        {
            if (!CustomDataTypeHelper.TypeDic.ContainsKey(typeId))
            {
                Debug.LogWarning("Read unsupported type");
                return null;
            }
            return ReadById(reader, typeId, root);
        }
        
        /// <summary>
        /// Reads one value laid out for the given id and returns it boxed; unknown ids return null
        /// and read nothing.
        /// </summary>
        object ReadById(ES2Reader reader, int id, ContainerNode root, GameObject gameObject = null)
        {
            int count;
            Guid guid = Guid.Empty;
            switch (id)
            {
                case 1:
                    return reader.Read<string>();
                case 2:
                    return reader.Read<float>();
                case 3:
                    return reader.Read<bool>();
                case 4:
                    return reader.Read<Vector2>();
                case 5:
                    return reader.Read<Vector3>();
                case 6:
                    return reader.Read<Vector4>();
                case 7:
                    return reader.Read<Quaternion>();
                case 8:
                    return reader.Read<Color>();
                case 9:
                // Ids 9 to 12 share one layout: a single GUID resolved as a ResourceNode anywhere
                // under root.
                case 10:
                case 11:
                case 12:
                    // The GUID is read even when root is null, which keeps the stream aligned for
                    // the next value.
                    guid = reader.Read<Guid>();
                    return root == null ? null : root.FindNodeByID<ResourceNode>(guid, true);
                case 13:
                    ObservableList<string> stringList = new ObservableList<string>();
                    // Each list is stored as an int count followed by that many items.
                    count = reader.Read<int>();
                    for (int i = 0; i < count; i++)
                    {
                        stringList.Add(reader.Read<string>());
                    }
                    return stringList;
                case 14:
                    ObservableList<float> floatList = new ObservableList<float>();
                    count = reader.Read<int>();
                    for (int i = 0; i < count; i++)
                    {
                        floatList.Add(reader.Read<float>());
                    }
                    return floatList;
                case 15:
                    ObservableList<Color> colorList = new ObservableList<Color>();
                    count = reader.Read<int>();
                    for (int i = 0; i < count; i++)
                    {
                        colorList.Add(reader.Read<Color>());
                    }
                    return colorList;
                case 16:
                    ObservableList<SceneResource> sceneResourceList = new ObservableList<SceneResource>();
                    count = reader.Read<int>();
                    for (int i = 0; i < count; i++)
                    {
                        guid = reader.Read<Guid>();
                        var resource = root == null
                            ? null 
                            : root.FindNodeByID<SceneResource>(guid, true);
                        // GUIDs that do not resolve are dropped, so with count 3 and only the
                        // second GUID missing, the result holds 2 items and their positions shift.
                        if (resource != null)
                        {
                            sceneResourceList.Add(resource);
                        }
                    }
                    return sceneResourceList;
                case 17:
                    ObservableList<TextureResource> textureResourceList = new ObservableList<TextureResource>();
                    count = reader.Read<int>();
                    for (int i = 0; i < count; i++)
                    {
                        guid = reader.Read<Guid>();
                        var resource = root == null 
                            ? null 
                            : root.FindNodeByID<TextureResource>(guid, true);
                        if (resource != null)
                        {
                            textureResourceList.Add(resource);
                        }
                    } 
                    return textureResourceList;
                case 18:
                    ObservableList<MaterialResource> materialResourceList = new ObservableList<MaterialResource>();
                    count = reader.Read<int>();
                    for (int i = 0; i < count; i++)
                    {
                        guid = reader.Read<Guid>();
                        var resource = root == null
                            ? null 
                            : root.FindNodeByID<MaterialResource>(guid, true);
                        if (resource != null)
                        {
                            materialResourceList.Add(resource);
                        }
                    }
                    return materialResourceList;
                case 19:
                    ObservableList<FileResource> fileResourceList = new ObservableList<FileResource>();
                    count = reader.Read<int>();
                    for (int i = 0; i < count; i++)
                    {
                        guid = reader.Read<Guid>();
                        var resource = root == null
                            ? null 
                            : root.FindNodeByID<FileResource>(guid, true);
                        if (resource != null)
                        {
                            fileResourceList.Add(resource);
                        }
                    }
                    return fileResourceList;
                case 20:
                    // Only components under gameObject are searched, including the object itself,
                    // as GetComponentsInChildren does.
                    RuntimeData.ObjectData[] objectDatas = null;
                    if (gameObject != null)
                    {
                        objectDatas = gameObject.GetComponentsInChildren<RuntimeData.ObjectData>();
                    }
                    // The GUID is read before the search and whether or not a GameObject was
                    // given, so the stream advances in every case.
                    Guid lookFor = reader.Read<Guid>();
                    if (objectDatas != null)
                    {
                        foreach (var objectData in objectDatas)
                        {
                            if (objectData.Guid == lookFor)
                            {
                                // The first component whose Guid matches is returned; null means
                                // no GameObject was given or nothing matched.
                                return objectData;
                            }
                        }
                    }
                    return null;
                case 21:
                    RuntimeData.ObjectData[] objs = null;
                    ObservableList<RuntimeData.ObjectData> list = new ObservableList
                        <RuntimeData.ObjectData>();
                    if (gameObject != null)
                    {
                        objs = gameObject.GetComponentsInChildren<RuntimeData.ObjectData>();
                    }
                    count = reader.Read<int>();
                    for (int j = 0; j < count; j++)
                    {
                        // A null placeholder is added first so the list keeps exactly count
                        // entries: for GUIDs A, B, C with B missing, the result is A, null, C.
                        list.Add(null);
                        Guid lookFor2 = reader.Read<Guid>();
                        if (objs != null)
                        {
                            foreach (var objectData in objs)
                            {
                                if (objectData.Guid == lookFor2)
                                {
                                    // There is no break, so if several components share the GUID,
                                    // the last one found is kept.
                                    list[j] = objectData;
                                }
                            }
                        }
                    }

                    return list;
                default:
                    return null;
            }
        }
    }
}
