/*
 * Saves the scene root's objects that carry ObjectData to a binary file through ES2Writer, and
 * rebuilds them from such a file through ES2Reader. Save skips objects with DestroyedMark, along
 * with their descendants. It writes a version string, then sections for hierarchy records, mesh
 * renderers, skinned renderers, box, sphere and capsule colliders, and lights, each behind a
 * presence flag and a count. Load reads the version string and hands the reader to the matching
 * Load_N, which must consume fields in exactly the order the writer emitted them. Reparenting is
 * deferred until every object exists, so each saved parent ID can be resolved against the full
 * list of loaded objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SceneStudio
{
    /// <summary>
    /// 模型的保存，加载器。
    /// 使用ES2实现
    /// </summary>
    public sealed class EasySaveLoadModel
    {
        /// <summary>
        /// Parent link held for a loaded object until all objects exist. id is the parent's
        /// ObjectData ID, or the sentinel "root" when the object was a direct child of the saved
        /// root. index is the saved sibling index, used only when id is not "root".
        /// </summary>
        private class ParentData
        {
            public string id = "";
            public int index = 0;
        }

        /// <summary>
        /// 保存模型
        /// </summary>
        /// <param name="filePath"></param>
        public static void Save(string filePath)
        {
            // Always writes the "1.6" layout through Save_2, with the scene root as the top of the
            // saved tree. The root's direct children are recorded as root children.
            Save_2(filePath, Singleton<SceneObjectsManager>.Instance.SceneRoot);
        }

        /// <summary>
        /// 加载模型
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="clear"></param>
        public static void Load(string filePath, bool clear = true)
        {
            // Collects each loaded Transform in read order. The reparent pass below searches it by
            // ObjectData ID to find parents, so it must hold every object the loader created.
            List<Transform> lists = new List<Transform>();
            // Maps each loaded Transform to its saved parent link. The version loaders fill it,
            // and the pass after the reader is closed applies it.
            Dictionary<Transform, ParentData> dictionary = new Dictionary<Transform, ParentData>();

            // Clear runs before anything is read, so the scene is emptied even if reading then
            // fails. With clear false, the loaded objects are added beside whatever is already
            // under the scene root.
            if (clear) Singleton<SceneObjectsManager>.Instance.Clear();

            // 加载文件
            byte[] bytes = Singleton<ReadByte>.Instance.GetBytes(filePath);
            // The reader is created over the byte array read on the previous line. The path only
            // serves to build the settings object passed alongside it.
            ES2Settings setting = new ES2Settings(filePath);
            // The reparent pass runs after this block closes, when every loader has finished
            // creating and recording its objects.
            using (ES2Reader reader = ES2Reader.Create(bytes, setting))
            {
                // 模型版本判定
                string version = reader.Read<string>();
                Debug.Log("加载模型文件 版本：" + version);

                // Exactly one branch can match: "1.0" through "1.6" select Load_1 through Load_7
                // in turn. An unknown string runs no loader, so lists and dictionary stay empty
                // and nothing is created. Each loader starts reading right after the version
                // string.
                if (version == "1.0") Load_1(Singleton<SceneObjectsManager>.Instance.SceneRoot, lists, dictionary, reader);
                if (version == "1.1") Load_2(Singleton<SceneObjectsManager>.Instance.SceneRoot, lists, dictionary, reader);
                if (version == "1.2") Load_3(Singleton<SceneObjectsManager>.Instance.SceneRoot, lists, dictionary, reader);
                if (version == "1.3") Load_4(Singleton<SceneObjectsManager>.Instance.SceneRoot, lists, dictionary, reader);
                if (version == "1.4") Load_5(Singleton<SceneObjectsManager>.Instance.SceneRoot, lists, dictionary, reader);
                if (version == "1.5") Load_6(Singleton<SceneObjectsManager>.Instance.SceneRoot, lists, dictionary, reader);
                if (version == "1.6") Load_7(Singleton<SceneObjectsManager>.Instance.SceneRoot, lists, dictionary, reader);
            }

            // 补充加载子级关系
            foreach (KeyValuePair<Transform, ParentData> kvp in dictionary)
            {
                // Every recorded object is first moved directly under the scene root with
                // worldPositionStays false. This keeps the local position, rotation and scale read
                // from the file unchanged across both SetParent calls.
                kvp.Key.SetParent(Singleton<SceneObjectsManager>.Instance.SceneRoot.transform, false);
                // The "root" sentinel means the object was a direct child of the saved root. It
                // stays where the previous line put it, and its sibling index is not restored.
                if (kvp.Value.id != "root")
                {
                    // The parent is the first Transform in lists whose ObjectData ID equals the
                    // saved parent ID. Every entry needs ObjectData by now: Load_1 to Load_5 add
                    // it while reading, and Load_6 and Load_7 add it at their end. If nothing
                    // matches, Find returns null and SetParent(null) leaves the object at the top
                    // of the scene hierarchy.
                    kvp.Key.SetParent(lists.Find(
                        (Transform o) =>
                        {
                            return o.GetComponent<ObjectData>().ID == kvp.Value.id;
                        }), false);
                    // The index is applied when the child joins its parent, so it is relative to
                    // the siblings attached so far. For children A (0), B (1) and C (2) attached
                    // in that order, each arrives last and already sits at its index, giving A, B,
                    // C.
                    kvp.Key.SetSiblingIndex(kvp.Value.index);
                }
            }
        }

        #region 1~2版本的模型加载、保存器

        /// <summary>
        /// Writes the "1.5" layout that Load_6 reads. Materials are stored per renderer, as a
        /// SceneStudioMaterial array plus a parallel name array, instead of in a shared table.
        /// Filtering, hierarchy records and section order match Save_2.
        /// </summary>
        private static void Save_1(string path, GameObject target)
        {
            List<ObjectData> objects = new List<ObjectData>();
            // includeInactive true collects inactive objects too. The list comes back in hierarchy
            // order, with each parent before its descendants, and includes target itself when it
            // carries ObjectData.
            target.GetComponentsInChildren<ObjectData>(true, objects);

            List<Transform> markDestoryTransforms = new List<Transform>();
            // The filter depends on that parent-first order. A marked object is dropped and
            // remembered, and any object whose parent was already remembered is dropped and
            // remembered too, so removal spreads down a marked subtree. Example: with A marked and
            // A→B→C, A is dropped first, then B because its parent A is listed, then C because B
            // is listed.
            objects = objects.Where((ObjectData o) =>
            {
                DestroyedMark destroyedMark = o.GetComponent<DestroyedMark>();
                if (destroyedMark != null)
                {
                    // 去除当前标记对象以及它子级身上的ObjectData组件
                    // 当前标记对象在父子层级中处于倒数第一
                    // 它的子级处于中间，倒数第二....以此类推
                    markDestoryTransforms.Add(destroyedMark.transform);
                    return false;
                }
                else
                {
                    // 如果标记对象在父项中，那么在与它的子级一同被撤销
                    if (o.transform.parent != null && markDestoryTransforms.Contains(o.transform.parent))
                    {
                        markDestoryTransforms.Add(o.transform);
                        return false;
                    }
                    return true;
                }
            }).ToList();
            // Where is lazy, but ToList above has already run the filter that fills this scratch
            // list, so clearing it here does not change the result.
            markDestoryTransforms.Clear();

            // 保存模型
            using (ES2Writer writer = ES2Writer.Create(path))
            {
                // The version string must be the first value in the file, because Load reads it
                // before anything else to pick the loader.
                writer.Write("1.5"); // 插入模型版本

                // 层级数据
                writer.Write(objects.Count);
                // Each hierarchy record holds, in order: Transform, ID, isStatic, tag, layer,
                // name, activeSelf, a root-child flag and, only when that flag is false, the
                // parent's ID and sibling index. Every loader reads these fields back in the same
                // sequence.
                objects.ForEach((o) =>
                {
                    Transform transform = o.transform;
                    GameObject obj = transform.gameObject;

                    // The Transform comes first in the record because the loader obtains the
                    // object to configure from this value.
                    writer.Write(transform);
                    writer.Write(obj.GetComponent<ObjectData>().ID);

                    writer.Write(obj.isStatic);
                    writer.Write(obj.tag);
                    writer.Write(obj.layer);
                    writer.Write(obj.name);

                    // activeSelf is always written, but Load_4 to Load_7 read it only to advance
                    // past it.
                    writer.Write(obj.activeSelf);

                    // 记录父级
                    bool isRootChild = transform.parent == target.transform;
                    writer.Write(isRootChild);

                    if (!isRootChild)
                    {
                        writer.Write(transform.parent.GetComponent<ObjectData>().ID);
                        // GetSiblingIndex counts every child of the parent, including children
                        // that were filtered out of the save.
                        writer.Write(transform.GetSiblingIndex());
                    }
                });

                // 顶点数据
                MeshFilter[] meshFilters = objects.Select((ObjectData o) => { return o.GetComponent<MeshFilter>(); }).Where((MeshFilter o) => { return o != null; }).ToArray();
                bool be_have_meshfilter = (meshFilters != null) && (meshFilters.Length > 0);
                writer.Write(be_have_meshfilter);
                if (be_have_meshfilter)
                {
                    writer.Write(meshFilters.Length);
                    meshFilters.ToList().ForEach((meshFilter) =>
                    {
                        writer.Write(meshFilter.GetComponent<ObjectData>().ID);
                        // Falls back to the mesh property only when sharedMesh is null.
                        writer.Write((meshFilter.sharedMesh != null) ? meshFilter.sharedMesh : meshFilter.mesh);

                        MeshRenderer meshRenderer = meshFilter.GetComponent<MeshRenderer>();
                        // The flag tells the reader whether a material block follows. An object
                        // with a MeshFilter but no MeshRenderer writes false and nothing more.
                        bool be_have_materials = (meshRenderer != null);
                        writer.Write(be_have_materials);
                        if (be_have_materials)
                        {
                            // Materials go out twice: wrapped in SceneStudioMaterial, then as a
                            // plain name array that the loader applies index by index to the
                            // rebuilt materials.
                            Material[] materials = (meshRenderer.sharedMaterials != null) ? meshRenderer.sharedMaterials : meshRenderer.materials;
                            string[] material_names = materials.Select((Material t) => { return t.name; }).ToArray();
                            writer.Write(materials.Select((Material o) => { return new SceneStudioMaterial(o); }).ToArray());
                            writer.Write(material_names);
                        }
                    });
                }

                // 蒙皮模型
                SkinnedMeshRenderer[] skinnedMeshRenderers = objects.Select((ObjectData o) => { return o.GetComponent<SkinnedMeshRenderer>(); }).Where((SkinnedMeshRenderer o) => { return o != null; }).ToArray();
                bool be_have_skinnedmeshrenderer = (skinnedMeshRenderers != null) && (skinnedMeshRenderers.Length > 0);
                writer.Write(be_have_skinnedmeshrenderer);
                if (be_have_skinnedmeshrenderer)
                {
                    writer.Write(skinnedMeshRenderers.Length);
                    skinnedMeshRenderers.ToList().ForEach((skinnedMeshRenderer) =>
                    {
                        writer.Write(skinnedMeshRenderer.GetComponent<ObjectData>().ID);
                        // Bones are written as ObjectData IDs rather than references, so the
                        // loader can rebind them to the newly created transforms. Each bone
                        // transform must therefore carry ObjectData.
                        string[] bones = skinnedMeshRenderer.bones.Select((Transform o) => { return o.GetComponent<ObjectData>().ID; }).ToArray();
                        writer.Write(bones);
                        // Stored as an int; the loaders cast it back to SkinQuality.
                        writer.Write((int)skinnedMeshRenderer.quality);

                        // Lets the reader skip the whole mesh and blend shape block when the
                        // renderer has no shared mesh.
                        bool have_mesh = skinnedMeshRenderer.sharedMesh != null;
                        writer.Write(have_mesh);
                        if (have_mesh)
                        {
                            // The mesh is written first and its blend shapes after it as explicit
                            // data. For each shape that is a frame count and a name, then for each
                            // frame its weight and three delta arrays.
                            writer.Write(skinnedMeshRenderer.sharedMesh);
                            int blendShapeCount = skinnedMeshRenderer.sharedMesh.blendShapeCount;
                            writer.Write(blendShapeCount);
                            // GetBlendShapeFrameVertices fills arrays of exactly vertexCount
                            // entries. The same count sizes all three arrays of every frame, so a
                            // 500-vertex mesh writes three 500-element arrays per frame.
                            int vertexCount = skinnedMeshRenderer.sharedMesh.vertexCount;
                            for (int blendShapeIndex = 0; blendShapeIndex < blendShapeCount; ++blendShapeIndex)
                            {
                                int frameCount = skinnedMeshRenderer.sharedMesh.GetBlendShapeFrameCount(blendShapeIndex);
                                writer.Write(frameCount);

                                string shapeName = skinnedMeshRenderer.sharedMesh.GetBlendShapeName(blendShapeIndex);
                                writer.Write(shapeName);

                                for (int frameIndex = 0; frameIndex < frameCount; ++frameIndex)
                                {
                                    float weight = skinnedMeshRenderer.sharedMesh.GetBlendShapeFrameWeight(blendShapeIndex, frameIndex);
                                    writer.Write(weight);

                                    Vector3[] deltaVertices = new Vector3[vertexCount];
                                    Vector3[] deltaNormals = new Vector3[vertexCount];
                                    Vector3[] deltaTangents = new Vector3[vertexCount];
                                    skinnedMeshRenderer.sharedMesh.GetBlendShapeFrameVertices(blendShapeIndex, frameIndex, deltaVertices, deltaNormals, deltaTangents);

                                    // 在当前权重下的形变数据
                                    writer.Write(deltaVertices);
                                    writer.Write(deltaNormals);
                                    writer.Write(deltaTangents);
                                }
                            }
                        }

                        // 杂项
                        writer.Write(skinnedMeshRenderer.skinnedMotionVectors);
                        // Both flags are written after the mesh block whether or not a mesh
                        // exists, so the loaders read them unconditionally.
                        writer.Write(skinnedMeshRenderer.updateWhenOffscreen);

                        // No presence flag precedes these materials, because the skinned renderer
                        // that owns them is always present in this section.
                        Material[] materials = (skinnedMeshRenderer.sharedMaterials != null) ? skinnedMeshRenderer.sharedMaterials : skinnedMeshRenderer.materials;
                        string[] material_names = materials.Select((Material t) => { return t.name; }).ToArray();
                        writer.Write(materials.Select((Material o) => { return new SceneStudioMaterial(o); }).ToArray());
                        writer.Write(material_names);
                    });
                }

                // 碰撞体
                BoxCollider[] boxColliders = objects.Select((ObjectData o) => { return o.GetComponent<BoxCollider>(); }).Where((BoxCollider o) => { return o != null; }).ToArray();
                bool be_have_boxCollider = (boxColliders != null) && (boxColliders.Length > 0);
                writer.Write(be_have_boxCollider);
                if (be_have_boxCollider)
                {
                    writer.Write(boxColliders.Length);
                    boxColliders.ToList().ForEach((boxCollider) =>
                    {
                        writer.Write(boxCollider.GetComponent<ObjectData>().ID);
                        writer.Write(boxCollider);
                    });
                }

                SphereCollider[] sphereColliders = objects.Select((ObjectData o) => { return o.GetComponent<SphereCollider>(); }).Where((SphereCollider o) => { return o != null; }).ToArray();
                bool be_have_sphereCollider = (sphereColliders != null) && (sphereColliders.Length > 0);
                writer.Write(be_have_sphereCollider);
                if (be_have_sphereCollider)
                {
                    writer.Write(sphereColliders.Length);
                    sphereColliders.ToList().ForEach((sphereCollider) =>
                    {
                        writer.Write(sphereCollider.GetComponent<ObjectData>().ID);
                        writer.Write(sphereCollider);
                    });
                }

                CapsuleCollider[] capsuleColliders = objects.Select((ObjectData o) => { return o.GetComponent<CapsuleCollider>(); }).Where((CapsuleCollider o) => { return o != null; }).ToArray();
                bool be_have_capsuleCollider = (capsuleColliders != null) && (capsuleColliders.Length > 0);
                writer.Write(be_have_capsuleCollider);
                if (be_have_capsuleCollider)
                {
                    writer.Write(capsuleColliders.Length);
                    capsuleColliders.ToList().ForEach((capsuleCollider) =>
                    {
                        writer.Write(capsuleCollider.GetComponent<ObjectData>().ID);
                        writer.Write(capsuleCollider);
                    });
                }

                // 灯光系统
                Light[] lights = objects.Select((ObjectData o) => { return o.GetComponent<Light>(); }).Where((Light o) => { return o != null; }).ToArray();
                bool be_have_light = (lights != null) && (lights.Length > 0);
                writer.Write(be_have_light);
                if (be_have_light)
                {
                    writer.Write(lights.Length);
                    lights.ToList().ForEach((light) =>
                    {
                        writer.Write(light.GetComponent<ObjectData>().ID);
                        writer.Write(light);
                    });
                }

                writer.Save(false);
            }
        }

        /// <summary>
        /// Writes the "1.6" layout read by Load_7. Every material used by the saved renderers is
        /// written once in a table at the start, and each renderer then stores only integer keys
        /// into that table. Renderers sharing a Material share one entry and get back one shared
        /// Material on load.
        /// </summary>
        private static void Save_2(string path, GameObject target)
        {
            List<ObjectData> objects = new List<ObjectData>();
            target.GetComponentsInChildren<ObjectData>(true, objects);

            List<Transform> markDestoryTransforms = new List<Transform>();
            objects = objects.Where((ObjectData o) =>
            {
                DestroyedMark destroyedMark = o.GetComponent<DestroyedMark>();
                if (destroyedMark != null)
                {
                    // 去除当前标记对象以及它子级身上的ObjectData组件
                    // 当前标记对象在父子层级中处于倒数第一
                    // 它的子级处于中间，倒数第二....以此类推
                    markDestoryTransforms.Add(destroyedMark.transform);
                    return false;
                }
                else
                {
                    // 如果标记对象在父项中，那么在与它的子级一同被撤销
                    if (o.transform.parent != null && markDestoryTransforms.Contains(o.transform.parent))
                    {
                        markDestoryTransforms.Add(o.transform);
                        return false;
                    }
                    return true;
                }
            }).ToList();
            markDestoryTransforms.Clear();

            // 保存模型
            using (ES2Writer writer = ES2Writer.Create(path))
            {
                writer.Write("1.6"); // 插入模型版本

                // 材质列表
                Dictionary<Material, int> dictionary_materials = new Dictionary<Material, int>();
                for (int i = 0; i < objects.Count; i++)
                {
                    // GetComponent<Renderer> matches both MeshRenderer and SkinnedMeshRenderer, so
                    // the table covers the materials of both sections below.
                    Renderer renderer = objects[i].GetComponent<Renderer>();
                    if (renderer == null) continue;

                    Material[] materials = (renderer.sharedMaterials != null) ? renderer.sharedMaterials : renderer.materials;
                    for (int j = 0; j < materials.Length; j++)
                    {
                        // Null slots are left out of the table, and the per-renderer key arrays
                        // below leave them out the same way.
                        if (materials[j] == null) continue;
                        if (dictionary_materials.ContainsKey(materials[j])) continue;

                        dictionary_materials.Add(materials[j], materials[j].GetInstanceID());
                    }
                }
                // Keys and Values of one unchanged Dictionary enumerate in matching order, so
                // matarials[i] and matarials_id[i] describe the same material. The three arrays
                // written below are parallel, and Load_7 pairs them by index.
                Material[] matarials = dictionary_materials.Keys.ToArray();
                int[] matarials_id = dictionary_materials.Values.ToArray();
                // With no materials at all, only false is written and Load_7 goes straight to the
                // hierarchy section.
                if (matarials == null || matarials.Length == 0)
                {
                    writer.Write(false);
                }
                else
                {
                    writer.Write(true);
                    // Written in the order Load_7 reads them: keys, wrapped materials, then names.
                    writer.Write(matarials_id);
                    writer.Write(matarials.Select((Material o) => { return new SceneStudioMaterial(o); }).ToArray());
                    writer.Write(matarials.Select((Material o) => { return o.name; }).ToArray());
                }

                // 层级数据
                writer.Write(objects.Count);
                objects.ForEach((o) =>
                {
                    Transform transform = o.transform;
                    GameObject obj = transform.gameObject;

                    writer.Write(transform);
                    writer.Write(obj.GetComponent<ObjectData>().ID);

                    writer.Write(obj.isStatic);
                    writer.Write(obj.tag);
                    writer.Write(obj.layer);
                    writer.Write(obj.name);

                    writer.Write(obj.activeSelf);

                    // 记录父级
                    bool isRootChild = transform.parent == target.transform;
                    writer.Write(isRootChild);
                    if (!isRootChild)
                    {
                        writer.Write(transform.parent.GetComponent<ObjectData>().ID);
                        writer.Write(transform.GetSiblingIndex());
                    }
                });

                // 顶点数据
                MeshFilter[] meshFilters = objects.Select((ObjectData o) => { return o.GetComponent<MeshFilter>(); }).Where((MeshFilter o) => { return o != null; }).ToArray();
                bool be_have_meshfilter = (meshFilters != null) && (meshFilters.Length > 0);
                writer.Write(be_have_meshfilter);
                if (be_have_meshfilter)
                {
                    writer.Write(meshFilters.Length);
                    meshFilters.ToList().ForEach((meshFilter) =>
                    {
                        writer.Write(meshFilter.GetComponent<ObjectData>().ID);
                        // Same fallback to the mesh property when sharedMesh is null as in Save_1.
                        writer.Write((meshFilter.sharedMesh != null) ? meshFilter.sharedMesh : meshFilter.mesh);

                        MeshRenderer meshRenderer = meshFilter.GetComponent<MeshRenderer>();
                        bool be_have_materials = (meshRenderer != null);
                        writer.Write(be_have_materials);
                        if (be_have_materials)
                        {
                            Material[] materials = (meshRenderer.sharedMaterials != null) ? meshRenderer.sharedMaterials : meshRenderer.materials;
                            // Skips null slots, matching the table built above, so every key
                            // written here is present in the table. The written array can
                            // therefore be shorter than the renderer's material list.
                            writer.Write(materials.Where((Material o) => { return o != null; }).Select((Material o) => { return dictionary_materials[o]; }).ToArray());
                        }
                    });
                }

                // 蒙皮模型
                SkinnedMeshRenderer[] skinnedMeshRenderers = objects.Select((ObjectData o) => { return o.GetComponent<SkinnedMeshRenderer>(); }).Where((SkinnedMeshRenderer o) => { return o != null; }).ToArray();
                bool be_have_skinnedmeshrenderer = (skinnedMeshRenderers != null) && (skinnedMeshRenderers.Length > 0);
                writer.Write(be_have_skinnedmeshrenderer);
                if (be_have_skinnedmeshrenderer)
                {
                    writer.Write(skinnedMeshRenderers.Length);
                    skinnedMeshRenderers.ToList().ForEach((skinnedMeshRenderer) =>
                    {
                        writer.Write(skinnedMeshRenderer.GetComponent<ObjectData>().ID);
                        string[] bones = skinnedMeshRenderer.bones.Select((Transform o) => { return o.GetComponent<ObjectData>().ID; }).ToArray();
                        writer.Write(bones);
                        writer.Write((int)skinnedMeshRenderer.quality);

                        bool have_mesh = skinnedMeshRenderer.sharedMesh != null;
                        writer.Write(have_mesh);
                        if (have_mesh)
                        {
                            writer.Write(skinnedMeshRenderer.sharedMesh);
                            int blendShapeCount = skinnedMeshRenderer.sharedMesh.blendShapeCount;
                            writer.Write(blendShapeCount);
                            int vertexCount = skinnedMeshRenderer.sharedMesh.vertexCount;
                            for (int blendShapeIndex = 0; blendShapeIndex < blendShapeCount; ++blendShapeIndex)
                            {
                                int frameCount = skinnedMeshRenderer.sharedMesh.GetBlendShapeFrameCount(blendShapeIndex);
                                writer.Write(frameCount);

                                string shapeName = skinnedMeshRenderer.sharedMesh.GetBlendShapeName(blendShapeIndex);
                                writer.Write(shapeName);

                                for (int frameIndex = 0; frameIndex < frameCount; ++frameIndex)
                                {
                                    float weight = skinnedMeshRenderer.sharedMesh.GetBlendShapeFrameWeight(blendShapeIndex, frameIndex);
                                    writer.Write(weight);

                                    Vector3[] deltaVertices = new Vector3[vertexCount];
                                    Vector3[] deltaNormals = new Vector3[vertexCount];
                                    Vector3[] deltaTangents = new Vector3[vertexCount];
                                    skinnedMeshRenderer.sharedMesh.GetBlendShapeFrameVertices(blendShapeIndex, frameIndex, deltaVertices, deltaNormals, deltaTangents);

                                    // 在当前权重下的形变数据
                                    writer.Write(deltaVertices);
                                    writer.Write(deltaNormals);
                                    writer.Write(deltaTangents);
                                }
                            }
                        }

                        // 杂项
                        writer.Write(skinnedMeshRenderer.skinnedMotionVectors);
                        writer.Write(skinnedMeshRenderer.updateWhenOffscreen);

                        Material[] materials = (skinnedMeshRenderer.sharedMaterials != null) ? skinnedMeshRenderer.sharedMaterials : skinnedMeshRenderer.materials;
                        // Same key lookup as the MeshFilter section. No name array follows,
                        // because names already travel in the material table.
                        writer.Write(materials.Where((Material o) => { return o != null; }).Select((Material o) => { return dictionary_materials[o]; }).ToArray());
                    });
                }

                // 碰撞体
                BoxCollider[] boxColliders = objects.Select((ObjectData o) => { return o.GetComponent<BoxCollider>(); }).Where((BoxCollider o) => { return o != null; }).ToArray();
                bool be_have_boxCollider = (boxColliders != null) && (boxColliders.Length > 0);
                writer.Write(be_have_boxCollider);
                if (be_have_boxCollider)
                {
                    writer.Write(boxColliders.Length);
                    boxColliders.ToList().ForEach((boxCollider) =>
                    {
                        writer.Write(boxCollider.GetComponent<ObjectData>().ID);
                        writer.Write(boxCollider);
                    });
                }

                SphereCollider[] sphereColliders = objects.Select((ObjectData o) => { return o.GetComponent<SphereCollider>(); }).Where((SphereCollider o) => { return o != null; }).ToArray();
                bool be_have_sphereCollider = (sphereColliders != null) && (sphereColliders.Length > 0);
                writer.Write(be_have_sphereCollider);
                if (be_have_sphereCollider)
                {
                    writer.Write(sphereColliders.Length);
                    sphereColliders.ToList().ForEach((sphereCollider) =>
                    {
                        writer.Write(sphereCollider.GetComponent<ObjectData>().ID);
                        writer.Write(sphereCollider);
                    });
                }

                CapsuleCollider[] capsuleColliders = objects.Select((ObjectData o) => { return o.GetComponent<CapsuleCollider>(); }).Where((CapsuleCollider o) => { return o != null; }).ToArray();
                bool be_have_capsuleCollider = (capsuleColliders != null) && (capsuleColliders.Length > 0);
                writer.Write(be_have_capsuleCollider);
                if (be_have_capsuleCollider)
                {
                    writer.Write(capsuleColliders.Length);
                    capsuleColliders.ToList().ForEach((capsuleCollider) =>
                    {
                        writer.Write(capsuleCollider.GetComponent<ObjectData>().ID);
                        writer.Write(capsuleCollider);
                    });
                }

                // 灯光系统
                Light[] lights = objects.Select((ObjectData o) => { return o.GetComponent<Light>(); }).Where((Light o) => { return o != null; }).ToArray();
                bool be_have_light = (lights != null) && (lights.Length > 0);
                writer.Write(be_have_light);
                if (be_have_light)
                {
                    writer.Write(lights.Length);
                    lights.ToList().ForEach((light) =>
                    {
                        writer.Write(light.GetComponent<ObjectData>().ID);
                        writer.Write(light);
                    });
                }

                writer.Save(false);
            }
        }

        /// <summary>
        /// Reads the "1.0" layout, where each object's record is self-contained. After the
        /// hierarchy fields comes a flag that ends the record when true. Otherwise a mesh flag with
        /// an optional Mesh follows, then a material flag with a Material array and a name array.
        /// There are no separate component sections, so each object is configured as soon as it is
        /// read.
        /// </summary>
        private static void Load_1(GameObject target, List<Transform> lists, Dictionary<Transform, ParentData> dictionary, ES2Reader reader)
        {
            // 读取层级数据
            int count = reader.Read<int>();
            for (int i = 0; i < count; i++)
            {
                // The reader supplies a Transform, and its GameObject is what the rest of the
                // record configures.
                GameObject obj = reader.Read<Transform>().gameObject;

                // Added before anything else so that the reparent pass in Load can find this
                // object by ID.
                lists.Add(obj.transform);
                string ObjID = reader.Read<string>();

                obj.isStatic = reader.Read<bool>();
                obj.tag = reader.Read<string>();
                obj.layer = reader.Read<int>();
                obj.name = reader.Read<string>();

                // The saved active state is applied and then overridden by SetActive(true), so
                // every object from this layout ends active.
                obj.SetActive(reader.Read<bool>());

                // 防止代码报错，后面重新开启显示
                obj.SetActive(true);

                // 重新注册新的DataObj组件
                // 为啥要加这个，万一加载另一个模型，别人的ID又被削除了呢？
                obj.AddComponent<ObjectData>().OverwriteObjectID(ObjID);

                // 先设为模型的根目录，保证安全
                obj.transform.parent = target.transform;

                // 记录父级的顺序性
                if (reader.Read<bool>() == true)
                {
                    // 不进行转换
                    dictionary.Add(obj.transform, new ParentData() { id = "root", index = 0 });
                }
                else
                {
                    // 记录数据到集合中，稍后处理子对象的顺序性
                    dictionary.Add(obj.transform, new ParentData() { id = reader.Read<string>(), index = reader.Read<int>() });
                }

                // 标记为true时没有后续数据
                if (reader.Read<bool>() == true) continue;

                // 顶点数据
                if (reader.Read<bool>() == true)
                {
                    // The mesh flag and the material flag are read independently, so an object can
                    // get a MeshFilter without a MeshRenderer or the reverse.
                    MeshFilter meshFilter = obj.AddComponent<MeshFilter>();
                    meshFilter.sharedMesh = reader.Read<Mesh>();
                }

                // 材质
                if (reader.Read<bool>() == true)
                {
                    MeshRenderer meshRenderer = obj.AddComponent<MeshRenderer>();
                    // Materials are read directly as Material objects in this layout. The names
                    // are applied by index, so the name array must not be longer than the material
                    // array.
                    Material[] materials = reader.ReadArray<Material>();

                    string[] material_names = reader.ReadArray<string>();

                    for (int j = 0; j < material_names.Length; j++) materials[j].name = material_names[j];

                    meshRenderer.sharedMaterials = materials;
                }
            }
        }

        /// <summary>
        /// Reads the "1.1" layout: all hierarchy records first, then a mesh section and a skinned
        /// renderer section whose entries each start with their object's ID. Skinned meshes carry
        /// no blend shape data, and materials are plain Material arrays with names.
        /// </summary>
        private static void Load_2(GameObject target, List<Transform> lists, Dictionary<Transform, ParentData> dictionary, ES2Reader reader)
        {
            // 读取层级数据
            int count = reader.Read<int>();
            {
                for (int i = 0; i < count; i++)
                {
                    GameObject obj = reader.Read<Transform>().gameObject;

                    lists.Add(obj.transform);
                    string ObjID = reader.Read<string>();

                    obj.isStatic = reader.Read<bool>();
                    obj.tag = reader.Read<string>();
                    obj.layer = reader.Read<int>();
                    obj.name = reader.Read<string>();

                    obj.SetActive(reader.Read<bool>());

                    // 防止代码报错，后面重新开启显示
                    obj.SetActive(true);

                    // 重新注册新的DataObj组件
                    // 为啥要加这个，万一加载另一个模型，别人的ID又被削除了呢？
                    obj.AddComponent<ObjectData>().OverwriteObjectID(ObjID);

                    // 先设为模型的根目录，保证安全
                    obj.transform.parent = target.transform;

                    // 记录父级的顺序性
                    if (reader.Read<bool>() == true)
                    {
                        // 不进行转换
                        dictionary.Add(obj.transform, new ParentData() { id = "root", index = 0 });
                    }
                    else
                    {
                        // 记录数据到集合中，稍后处理子对象的顺序性
                        dictionary.Add(obj.transform, new ParentData() { id = reader.Read<string>(), index = reader.Read<int>() });
                    }
                }
            }
            // Searched after the hierarchy loop, so it includes every object just read. When Load
            // was called with clear false, it also includes objects already under the root, and
            // the first match in hierarchy order wins.
            ObjectData[] objs = target.GetComponentsInChildren<ObjectData>(true);

            // 顶点数据
            if (reader.Read<bool>() == true)
            {
                int count_meshfilter = reader.Read<int>();
                for (int i = 0; i < count_meshfilter; i++)
                {
                    string ID = reader.Read<string>();
                    // Linear search for the object with this entry's ID. The entry's remaining
                    // fields are read only inside the matching branch, so every ID in a section
                    // must match some object for the following reads to stay aligned.
                    foreach (ObjectData obj in objs)
                    {
                        if (ID != obj.ID) continue;

                        MeshFilter meshFilter = obj.gameObject.AddComponent<MeshFilter>();
                        meshFilter.sharedMesh = reader.Read<Mesh>();

                        // 材质
                        if (reader.Read<bool>() == false) break;

                        MeshRenderer meshRenderer = obj.gameObject.AddComponent<MeshRenderer>();
                        Material[] materials = reader.ReadArray<Material>();

                        string[] material_names = reader.ReadArray<string>();

                        for (int j = 0; j < material_names.Length; j++) materials[j].name = material_names[j];

                        meshRenderer.sharedMaterials = materials;

                        // Stops after the first match, so a duplicated ID configures only the
                        // first object that carries it.
                        break;
                    }
                }
            }

            // 蒙皮模型
            if (reader.Read<bool>() == true)
            {
                // The skinned section always follows the mesh section, and its presence flag is
                // read even when the mesh section was empty.
                int count_skinnedmeshrenderer = reader.Read<int>();
                for (int i = 0; i < count_skinnedmeshrenderer; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (ObjectData obj in objs)
                    {
                        if (ID != obj.ID) continue;

                        SkinnedMeshRenderer skinnedMeshRenderer = obj.gameObject.AddComponent<SkinnedMeshRenderer>();

                        // 绑定
                        string[] bones_id = reader.ReadArray<string>();
                        // Each bone ID resolves to the first object with that ID. An unmatched ID
                        // adds nothing, so the bones array keeps the saved order only when every
                        // bone ID is found.
                        List<Transform> bones = new List<Transform>();
                        for (int j = 0; j < bones_id.Length; j++)
                        {
                            foreach (ObjectData bone in objs)
                            {
                                if (bone.ID == bones_id[j])
                                {
                                    bones.Add(bone.gameObject.transform);
                                    break;
                                }
                            }
                        }
                        skinnedMeshRenderer.bones = bones.ToArray();

                        // The int written by the saver is cast back to SkinQuality here.
                        skinnedMeshRenderer.quality = (SkinQuality)reader.Read<int>();

                        bool have_mesh = reader.Read<bool>();
                        if (have_mesh == true)
                        {
                            // In this layout the mesh is assigned as read, and no blend shape
                            // frames follow it in the stream.
                            skinnedMeshRenderer.sharedMesh = reader.Read<Mesh>();
                        }

                        // 杂项
                        skinnedMeshRenderer.skinnedMotionVectors = reader.Read<bool>();
                        skinnedMeshRenderer.updateWhenOffscreen = reader.Read<bool>();

                        // The name array follows the material array and is applied by index, as in
                        // the mesh section.
                        Material[] materials = reader.ReadArray<Material>();
                        string[] material_names = reader.ReadArray<string>();
                        for (int j = 0; j < material_names.Length; j++) materials[j].name = material_names[j];
                        skinnedMeshRenderer.sharedMaterials = materials;

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the "1.2" layout. It has the same sections as Load_2, plus blend shape frames
        /// after each skinned mesh. Each material name array is also followed by an int array of
        /// blend modes, which is passed to MaterialHelper.SetupMaterialWithBlendMode index by
        /// index.
        /// </summary>
        private static void Load_3(GameObject target, List<Transform> lists, Dictionary<Transform, ParentData> dictionary, ES2Reader reader)
        {
            // 读取层级数据
            int count = reader.Read<int>();
            {
                for (int i = 0; i < count; i++)
                {
                    GameObject obj = reader.Read<Transform>().gameObject;

                    lists.Add(obj.transform);
                    string ObjID = reader.Read<string>();

                    obj.isStatic = reader.Read<bool>();
                    obj.tag = reader.Read<string>();
                    obj.layer = reader.Read<int>();
                    obj.name = reader.Read<string>();

                    obj.SetActive(reader.Read<bool>());

                    // 防止代码报错，后面重新开启显示
                    obj.SetActive(true);

                    // 重新注册新的DataObj组件
                    // 为啥要加这个，万一加载另一个模型，别人的ID又被削除了呢？
                    obj.AddComponent<ObjectData>().OverwriteObjectID(ObjID);

                    // 先设为模型的根目录，保证安全
                    obj.transform.parent = target.transform;

                    // 记录父级的顺序性
                    if (reader.Read<bool>() == true)
                    {
                        // 不进行转换
                        dictionary.Add(obj.transform, new ParentData() { id = "root", index = 0 });
                    }
                    else
                    {
                        // 记录数据到集合中，稍后处理子对象的顺序性
                        dictionary.Add(obj.transform, new ParentData() { id = reader.Read<string>(), index = reader.Read<int>() });
                    }
                }
            }
            // Same lookup array as in Load_2; with clear false it also covers objects already
            // under the root.
            ObjectData[] objs = target.GetComponentsInChildren<ObjectData>(true);

            // 顶点数据
            if (reader.Read<bool>() == true)
            {
                int count_meshfilter = reader.Read<int>();
                for (int i = 0; i < count_meshfilter; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (ObjectData obj in objs)
                    {
                        if (ID != obj.ID) continue;

                        MeshFilter meshFilter = obj.gameObject.AddComponent<MeshFilter>();
                        meshFilter.sharedMesh = reader.Read<Mesh>();

                        // 材质
                        if (reader.Read<bool>() == false) break;

                        MeshRenderer meshRenderer = obj.gameObject.AddComponent<MeshRenderer>();
                        Material[] materials = reader.ReadArray<Material>();

                        string[] material_names = reader.ReadArray<string>();
                        // One blend mode per material, read after the names. Both arrays index
                        // into materials, so neither may be longer than it.
                        int[] material_blend_modes = reader.ReadArray<int>();

                        for (int j = 0; j < material_names.Length; j++) materials[j].name = material_names[j];
                        for (int j = 0; j < material_blend_modes.Length; j++) MaterialHelper.SetupMaterialWithBlendMode(materials[j], material_blend_modes[j]);

                        meshRenderer.sharedMaterials = materials;

                        break;
                    }
                }
            }

            // 蒙皮模型
            if (reader.Read<bool>() == true)
            {
                int count_skinnedmeshrenderer = reader.Read<int>();
                for (int i = 0; i < count_skinnedmeshrenderer; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (ObjectData obj in objs)
                    {
                        if (ID != obj.ID) continue;

                        SkinnedMeshRenderer skinnedMeshRenderer = obj.gameObject.AddComponent<SkinnedMeshRenderer>();

                        // 绑定
                        string[] bones_id = reader.ReadArray<string>();
                        List<Transform> bones = new List<Transform>();
                        for (int j = 0; j < bones_id.Length; j++)
                        {
                            foreach (ObjectData bone in objs)
                            {
                                if (bone.ID == bones_id[j])
                                {
                                    bones.Add(bone.gameObject.transform);
                                    break;
                                }
                            }
                        }
                        skinnedMeshRenderer.bones = bones.ToArray();

                        skinnedMeshRenderer.quality = (SkinQuality)reader.Read<int>();

                        bool have_mesh = reader.Read<bool>();
                        if (have_mesh == true)
                        {
                            // The mesh is held in a local until all its blend shape frames have
                            // been added, and only then assigned to the renderer.
                            Mesh mesh = reader.Read<Mesh>();

                            int blendShapeCount = reader.Read<int>();
                            // Frames are added in the order they were written, shape by shape.
                            // Repeating a shape name adds the next frame to that same shape, so a
                            // shape saved with frames at weights 50 and 100 is rebuilt with two
                            // frames.
                            for (int blendShapeIndex = 0; blendShapeIndex < blendShapeCount; blendShapeIndex++)
                            {
                                int frameCount = reader.Read<int>();
                                string shapeName = reader.Read<string>();
                                for (int frameIndex = 0; frameIndex < frameCount; ++frameIndex)
                                {
                                    float weight = reader.Read<float>();

                                    // 在当前权重下的形变数据
                                    Vector3[] deltaVertices = reader.ReadArray<Vector3>();
                                    Vector3[] deltaNormals = reader.ReadArray<Vector3>();
                                    Vector3[] deltaTangents = reader.ReadArray<Vector3>();

                                    // 添加帧数据
                                    // Unity逻辑：添加形变帧至指定的混合形状成员中。混合形状需要一个增量帧，该帧定义了每个顶点的形状。
                                    // 如果切换混合形状成员，则其权重为0，并且不会发生任何影响。如果增加权重，则混合形状将影响模型。
                                    mesh.AddBlendShapeFrame(shapeName, weight, deltaVertices, deltaNormals, deltaTangents);
                                    // 如果你想让游戏对象看起来混合了多个混合形状，那么你需要为每个混合形状设定适当的权重。
                                    // 当你使用多个混合形状时，它们之间可能会出现副作用。副作用程度与你用于描述混合成员的单一混合成形的数量有关。
                                    // 减少单个混合形状的数量通常可以使副作用最小化。
                                }
                            }

                            skinnedMeshRenderer.sharedMesh = mesh;
                        }

                        // 杂项
                        skinnedMeshRenderer.skinnedMotionVectors = reader.Read<bool>();
                        skinnedMeshRenderer.updateWhenOffscreen = reader.Read<bool>();

                        Material[] materials = reader.ReadArray<Material>();
                        string[] material_names = reader.ReadArray<string>();
                        int[] material_blend_modes = reader.ReadArray<int>();
                        for (int j = 0; j < material_names.Length; j++) materials[j].name = material_names[j];
                        for (int j = 0; j < material_blend_modes.Length; j++) MaterialHelper.SetupMaterialWithBlendMode(materials[j], material_blend_modes[j]);
                        skinnedMeshRenderer.sharedMaterials = materials;

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the "1.3" layout. Like Load_3, but materials arrive as SceneStudioMaterial
        /// wrappers whose material is taken out, renamed and passed to
        /// MaterialHelper.UpdataMaterialBlend; no blend mode array is stored.
        /// </summary>
        private static void Load_4(GameObject target, List<Transform> lists, Dictionary<Transform, ParentData> dictionary, ES2Reader reader)
        {
            // 读取层级数据
            int count = reader.Read<int>();
            {
                for (int i = 0; i < count; i++)
                {
                    GameObject obj = reader.Read<Transform>().gameObject;

                    lists.Add(obj.transform);
                    string ObjID = reader.Read<string>();

                    obj.isStatic = reader.Read<bool>();
                    obj.tag = reader.Read<string>();
                    obj.layer = reader.Read<int>();
                    obj.name = reader.Read<string>();

                    // The saved activeSelf value must still be consumed to keep the stream
                    // aligned, but it is not applied.
                    reader.Read<bool>();

                    // ObjectData is added while the object is inactive, and the object is
                    // reactivated only after OverwriteObjectID. By Unity's rules, any Awake or
                    // OnEnable of the new component therefore runs after the saved ID is set.
                    // Every object still ends active.
                    obj.SetActive(false);

                    // 重新注册新的DataObj组件
                    // 为啥要加这个，万一加载另一个模型，别人的ID又被削除了呢？
                    obj.AddComponent<ObjectData>().OverwriteObjectID(ObjID);

                    obj.SetActive(true);

                    // 先设为模型的根目录，保证安全
                    obj.transform.parent = target.transform;

                    // 记录父级的顺序性
                    if (reader.Read<bool>() == true)
                    {
                        // 不进行转换
                        dictionary.Add(obj.transform, new ParentData() { id = "root", index = 0 });
                    }
                    else
                    {
                        // 记录数据到集合中，稍后处理子对象的顺序性
                        dictionary.Add(obj.transform, new ParentData() { id = reader.Read<string>(), index = reader.Read<int>() });
                    }
                }
            }
            // Same lookup array as in the earlier loaders, gathered after all hierarchy records
            // are read.
            ObjectData[] objs = target.GetComponentsInChildren<ObjectData>(true);

            // 顶点数据
            if (reader.Read<bool>() == true)
            {
                int count_meshfilter = reader.Read<int>();
                Debug.Log(count_meshfilter);
                for (int i = 0; i < count_meshfilter; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (ObjectData obj in objs)
                    {
                        if (ID != obj.ID) continue;

                        MeshFilter meshFilter = obj.gameObject.AddComponent<MeshFilter>();
                        meshFilter.sharedMesh = reader.Read<Mesh>();

                        // 材质
                        if (reader.Read<bool>() == false) break;

                        MeshRenderer meshRenderer = obj.gameObject.AddComponent<MeshRenderer>();
                        // Each SceneStudioMaterial yields its material. Names and the blend update
                        // are then applied per index in the loop below, so names must not
                        // outnumber materials.
                        Material[] materials = reader.ReadArray<SceneStudioMaterial>().Select((o) => { return o.material; }).ToArray();

                        string[] material_names = reader.ReadArray<string>();

                        for (int j = 0; j < material_names.Length; j++)
                        {
                            materials[j].name = material_names[j];
                            MaterialHelper.UpdataMaterialBlend(materials[j]);
                        }

                        meshRenderer.sharedMaterials = materials;

                        break;
                    }
                }
            }

            // 蒙皮模型
            if (reader.Read<bool>() == true)
            {
                int count_skinnedmeshrenderer = reader.Read<int>();
                for (int i = 0; i < count_skinnedmeshrenderer; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (ObjectData obj in objs)
                    {
                        if (ID != obj.ID) continue;

                        SkinnedMeshRenderer skinnedMeshRenderer = obj.gameObject.AddComponent<SkinnedMeshRenderer>();

                        // 绑定
                        string[] bones_id = reader.ReadArray<string>();
                        List<Transform> bones = new List<Transform>();
                        for (int j = 0; j < bones_id.Length; j++)
                        {
                            foreach (ObjectData bone in objs)
                            {
                                if (bone.ID == bones_id[j])
                                {
                                    bones.Add(bone.gameObject.transform);
                                    break;
                                }
                            }
                        }
                        skinnedMeshRenderer.bones = bones.ToArray();

                        skinnedMeshRenderer.quality = (SkinQuality)reader.Read<int>();

                        bool have_mesh = reader.Read<bool>();
                        if (have_mesh == true)
                        {
                            Mesh mesh = reader.Read<Mesh>();

                            int blendShapeCount = reader.Read<int>();
                            for (int blendShapeIndex = 0; blendShapeIndex < blendShapeCount; blendShapeIndex++)
                            {
                                int frameCount = reader.Read<int>();
                                string shapeName = reader.Read<string>();
                                for (int frameIndex = 0; frameIndex < frameCount; ++frameIndex)
                                {
                                    float weight = reader.Read<float>();

                                    // 在当前权重下的形变数据
                                    Vector3[] deltaVertices = reader.ReadArray<Vector3>();
                                    Vector3[] deltaNormals = reader.ReadArray<Vector3>();
                                    Vector3[] deltaTangents = reader.ReadArray<Vector3>();

                                    // 添加帧数据
                                    // Unity逻辑：添加形变帧至指定的混合形状成员中。混合形状需要一个增量帧，该帧定义了每个顶点的形状。
                                    // 如果切换混合形状成员，则其权重为0，并且不会发生任何影响。如果增加权重，则混合形状将影响模型。
                                    mesh.AddBlendShapeFrame(shapeName, weight, deltaVertices, deltaNormals, deltaTangents);
                                    // 如果你想让游戏对象看起来混合了多个混合形状，那么你需要为每个混合形状设定适当的权重。
                                    // 当你使用多个混合形状时，它们之间可能会出现副作用。副作用程度与你用于描述混合成员的单一混合成形的数量有关。
                                    // 减少单个混合形状的数量通常可以使副作用最小化。
                                }
                            }

                            skinnedMeshRenderer.sharedMesh = mesh;
                        }

                        // 杂项
                        skinnedMeshRenderer.skinnedMotionVectors = reader.Read<bool>();
                        skinnedMeshRenderer.updateWhenOffscreen = reader.Read<bool>();

                        Material[] materials = reader.ReadArray<SceneStudioMaterial>().Select((o) => { return o.material; }).ToArray();
                        string[] material_names = reader.ReadArray<string>();
                        
                        for (int j = 0; j < material_names.Length; j++)
                        {
                            materials[j].name = material_names[j];
                            MaterialHelper.UpdataMaterialBlend(materials[j]);
                        }
                        
                        skinnedMeshRenderer.sharedMaterials = materials;

                        break;
                    }
                }
            }
        }

        #endregion
        #region 3版本的模型加载保存器

        /// <summary>
        /// Reads the "1.4" layout: Load_4's sections followed by box, sphere and capsule collider
        /// sections. This layout has no light section.
        /// </summary>
        private static void Load_5(GameObject target, List<Transform> lists, Dictionary<Transform, ParentData> dictionary, ES2Reader reader)
        {
            // 读取层级数据
            int count = reader.Read<int>();
            {
                for (int i = 0; i < count; i++)
                {
                    GameObject obj = reader.Read<Transform>().gameObject;

                    lists.Add(obj.transform);
                    string ObjID = reader.Read<string>();

                    obj.isStatic = reader.Read<bool>();
                    obj.tag = reader.Read<string>();
                    obj.layer = reader.Read<int>();
                    obj.name = reader.Read<string>();

                    reader.Read<bool>();

                    obj.SetActive(false);

                    // 重新注册新的DataObj组件
                    // 为啥要加这个，万一加载另一个模型，别人的ID又被削除了呢？
                    obj.AddComponent<ObjectData>().OverwriteObjectID(ObjID);

                    obj.SetActive(true);

                    // 先设为模型的根目录，保证安全
                    obj.transform.parent = target.transform;

                    // 记录父级的顺序性
                    if (reader.Read<bool>() == true)
                    {
                        // 不进行转换
                        dictionary.Add(obj.transform, new ParentData() { id = "root", index = 0 });
                    }
                    else
                    {
                        // 记录数据到集合中，稍后处理子对象的顺序性
                        dictionary.Add(obj.transform, new ParentData() { id = reader.Read<string>(), index = reader.Read<int>() });
                    }
                }
            }
            // Collider entries are matched through this same array, so colliders attach to the
            // first object carrying the saved ID.
            ObjectData[] objs = target.GetComponentsInChildren<ObjectData>(true);

            // 顶点数据
            if (reader.Read<bool>() == true)
            {
                int count_meshfilter = reader.Read<int>();
                Debug.Log(count_meshfilter);
                for (int i = 0; i < count_meshfilter; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (ObjectData obj in objs)
                    {
                        if (ID != obj.ID) continue;

                        MeshFilter meshFilter = obj.gameObject.AddComponent<MeshFilter>();
                        meshFilter.sharedMesh = reader.Read<Mesh>();

                        // 材质
                        if (reader.Read<bool>() == false) break;

                        MeshRenderer meshRenderer = obj.gameObject.AddComponent<MeshRenderer>();
                        Material[] materials = reader.ReadArray<SceneStudioMaterial>().Select((o) => { return o.material; }).ToArray();

                        string[] material_names = reader.ReadArray<string>();

                        for (int j = 0; j < material_names.Length; j++)
                        {
                            materials[j].name = material_names[j];
                            MaterialHelper.UpdataMaterialBlend(materials[j]);
                        }

                        meshRenderer.sharedMaterials = materials;

                        break;
                    }
                }
            }

            // 蒙皮模型
            if (reader.Read<bool>() == true)
            {
                int count_skinnedmeshrenderer = reader.Read<int>();
                for (int i = 0; i < count_skinnedmeshrenderer; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (ObjectData obj in objs)
                    {
                        if (ID != obj.ID) continue;

                        SkinnedMeshRenderer skinnedMeshRenderer = obj.gameObject.AddComponent<SkinnedMeshRenderer>();

                        // 绑定
                        string[] bones_id = reader.ReadArray<string>();
                        List<Transform> bones = new List<Transform>();
                        for (int j = 0; j < bones_id.Length; j++)
                        {
                            foreach (ObjectData bone in objs)
                            {
                                if (bone.ID == bones_id[j])
                                {
                                    bones.Add(bone.gameObject.transform);
                                    break;
                                }
                            }
                        }
                        skinnedMeshRenderer.bones = bones.ToArray();

                        skinnedMeshRenderer.quality = (SkinQuality)reader.Read<int>();

                        bool have_mesh = reader.Read<bool>();
                        if (have_mesh == true)
                        {
                            Mesh mesh = reader.Read<Mesh>();

                            int blendShapeCount = reader.Read<int>();
                            for (int blendShapeIndex = 0; blendShapeIndex < blendShapeCount; blendShapeIndex++)
                            {
                                int frameCount = reader.Read<int>();
                                string shapeName = reader.Read<string>();
                                for (int frameIndex = 0; frameIndex < frameCount; ++frameIndex)
                                {
                                    float weight = reader.Read<float>();

                                    // 在当前权重下的形变数据
                                    Vector3[] deltaVertices = reader.ReadArray<Vector3>();
                                    Vector3[] deltaNormals = reader.ReadArray<Vector3>();
                                    Vector3[] deltaTangents = reader.ReadArray<Vector3>();

                                    // 添加帧数据
                                    // Unity逻辑：添加形变帧至指定的混合形状成员中。混合形状需要一个增量帧，该帧定义了每个顶点的形状。
                                    // 如果切换混合形状成员，则其权重为0，并且不会发生任何影响。如果增加权重，则混合形状将影响模型。
                                    mesh.AddBlendShapeFrame(shapeName, weight, deltaVertices, deltaNormals, deltaTangents);
                                    // 如果你想让游戏对象看起来混合了多个混合形状，那么你需要为每个混合形状设定适当的权重。
                                    // 当你使用多个混合形状时，它们之间可能会出现副作用。副作用程度与你用于描述混合成员的单一混合成形的数量有关。
                                    // 减少单个混合形状的数量通常可以使副作用最小化。
                                }
                            }

                            skinnedMeshRenderer.sharedMesh = mesh;
                        }

                        // 杂项
                        skinnedMeshRenderer.skinnedMotionVectors = reader.Read<bool>();
                        skinnedMeshRenderer.updateWhenOffscreen = reader.Read<bool>();

                        Material[] materials = reader.ReadArray<SceneStudioMaterial>().Select((o) => { return o.material; }).ToArray();
                        string[] material_names = reader.ReadArray<string>();

                        for (int j = 0; j < material_names.Length; j++)
                        {
                            materials[j].name = material_names[j];
                            MaterialHelper.UpdataMaterialBlend(materials[j]);
                        }

                        skinnedMeshRenderer.sharedMaterials = materials;

                        break;
                    }
                }
            }

            // 碰撞体
            if (reader.Read<bool>() == true)
            {
                // Number of box collider entries; each is an ID followed by that collider's data.
                int count_boxCollider = reader.Read<int>();
                for (int i = 0; i < count_boxCollider; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (ObjectData obj in objs)
                    {
                        if (ID != obj.ID) continue;

                        BoxCollider boxCollider = obj.gameObject.AddComponent<BoxCollider>();
                        // reader.Read(component) fills the component just added instead of
                        // returning a new one, so the collider must exist before its data is read.
                        reader.Read(boxCollider);

                        break;
                    }
                }
            }
            // The sphere and capsule sections follow the box section with the same flag, count and
            // ID layout, and must be read in this order.
            if (reader.Read<bool>() == true)
            {
                int count_sphereCollider = reader.Read<int>();
                for (int i = 0; i < count_sphereCollider; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (ObjectData obj in objs)
                    {
                        if (ID != obj.ID) continue;

                        SphereCollider sphereCollider = obj.gameObject.AddComponent<SphereCollider>();
                        reader.Read(sphereCollider);

                        break;
                    }
                }
            }
            if (reader.Read<bool>() == true)
            {
                int count_capsuleCollider = reader.Read<int>();
                for (int i = 0; i < count_capsuleCollider; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (ObjectData obj in objs)
                    {
                        if (ID != obj.ID) continue;

                        CapsuleCollider capsuleCollider = obj.gameObject.AddComponent<CapsuleCollider>();
                        reader.Read(capsuleCollider);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the "1.5" layout that Save_1 writes. Objects are indexed by saved ID in
        /// objs_in_reader instead of by searching ObjectData, so only objects from this file are
        /// matched. ObjectData is attached only after all sections are read, and a light section
        /// follows the colliders.
        /// </summary>
        private static void Load_6(GameObject target, List<Transform> lists, Dictionary<Transform, ParentData> dictionary, ES2Reader reader)
        {
            // 读取层级数据
            int count = reader.Read<int>();
            // Keyed by saved ID; Add throws if the file holds the same ID twice.
            Dictionary<string, GameObject> objs_in_reader = new Dictionary<string, GameObject>();
            for (int i = 0; i < count; i++)
            {
                GameObject obj = reader.Read<Transform>().gameObject;

                lists.Add(obj.transform);
                string ObjID = reader.Read<string>();

                // 记录ID，以便读取器在全部对象中还原其余组件数据
                objs_in_reader.Add(ObjID, obj);

                obj.isStatic = reader.Read<bool>();
                obj.tag = reader.Read<string>();
                obj.layer = reader.Read<int>();
                obj.name = reader.Read<string>();

                // Saved active flag, read only to advance the stream.
                reader.Read<bool>();

                // 先设为模型的根目录，保证安全
                obj.transform.parent = target.transform;

                // 记录父级的顺序性
                if (reader.Read<bool>() == true)
                {
                    // 不进行转换
                    dictionary.Add(obj.transform, new ParentData() { id = "root", index = 0 });
                }
                else
                {
                    // 记录数据到集合中，稍后处理子对象的顺序性
                    dictionary.Add(obj.transform, new ParentData() { id = reader.Read<string>(), index = reader.Read<int>() });
                }
            }

            // 顶点数据
            if (reader.Read<bool>() == true)
            {
                // Number of MeshFilter entries; each entry starts with its object's ID, then the
                // mesh and a material flag.
                int count_meshfilter = reader.Read<int>();
                for (int i = 0; i < count_meshfilter; i++)
                {
                    string ID = reader.Read<string>();
                    // Keys are unique, so this scan finds at most one match. The entry's data is
                    // read only on that match.
                    foreach (string id in objs_in_reader.Keys)
                    {
                        if (ID != id) continue;

                        MeshFilter meshFilter = objs_in_reader[id].AddComponent<MeshFilter>();
                        meshFilter.sharedMesh = reader.Read<Mesh>();

                        // 材质
                        if (reader.Read<bool>() == false) break;

                        MeshRenderer meshRenderer = objs_in_reader[id].AddComponent<MeshRenderer>();
                        Material[] materials = reader.ReadArray<SceneStudioMaterial>().Select((o) => { return o.material; }).ToArray();

                        string[] material_names = reader.ReadArray<string>();

                        for (int j = 0; j < material_names.Length; j++)
                        {
                            materials[j].name = material_names[j];
                            MaterialHelper.UpdataMaterialBlend(materials[j]);
                        }

                        meshRenderer.sharedMaterials = materials;

                        break;
                    }
                }
            }

            // 蒙皮模型
            if (reader.Read<bool>() == true)
            {
                int count_skinnedmeshrenderer = reader.Read<int>();
                for (int i = 0; i < count_skinnedmeshrenderer; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (string id in objs_in_reader.Keys)
                    {
                        if (ID != id) continue;

                        SkinnedMeshRenderer skinnedMeshRenderer = objs_in_reader[id].AddComponent<SkinnedMeshRenderer>();

                        // 绑定
                        string[] bones_id = reader.ReadArray<string>();
                        List<Transform> bones = new List<Transform>();
                        for (int j = 0; j < bones_id.Length; j++)
                        {
                            // Bones resolve only to objects read from this file, through the same
                            // key scan.
                            foreach (string bone_in_reader_id in objs_in_reader.Keys)
                            {
                                if (bone_in_reader_id == bones_id[j])
                                {
                                    bones.Add(objs_in_reader[bone_in_reader_id].transform);
                                    break;
                                }
                            }
                        }
                        skinnedMeshRenderer.bones = bones.ToArray();

                        skinnedMeshRenderer.quality = (SkinQuality)reader.Read<int>();

                        bool have_mesh = reader.Read<bool>();
                        if (have_mesh == true)
                        {
                            // The mesh is held until its blend shape frames are added, then
                            // assigned to the renderer, as in Load_3.
                            Mesh mesh = reader.Read<Mesh>();

                            int blendShapeCount = reader.Read<int>();
                            for (int blendShapeIndex = 0; blendShapeIndex < blendShapeCount; blendShapeIndex++)
                            {
                                int frameCount = reader.Read<int>();
                                string shapeName = reader.Read<string>();
                                for (int frameIndex = 0; frameIndex < frameCount; ++frameIndex)
                                {
                                    float weight = reader.Read<float>();

                                    // 在当前权重下的形变数据
                                    Vector3[] deltaVertices = reader.ReadArray<Vector3>();
                                    Vector3[] deltaNormals = reader.ReadArray<Vector3>();
                                    Vector3[] deltaTangents = reader.ReadArray<Vector3>();

                                    // 添加帧数据
                                    // Unity逻辑：添加形变帧至指定的混合形状成员中。混合形状需要一个增量帧，该帧定义了每个顶点的形状。
                                    // 如果切换混合形状成员，则其权重为0，并且不会发生任何影响。如果增加权重，则混合形状将影响模型。
                                    mesh.AddBlendShapeFrame(shapeName, weight, deltaVertices, deltaNormals, deltaTangents);
                                    // 如果你想让游戏对象看起来混合了多个混合形状，那么你需要为每个混合形状设定适当的权重。
                                    // 当你使用多个混合形状时，它们之间可能会出现副作用。副作用程度与你用于描述混合成员的单一混合成形的数量有关。
                                    // 减少单个混合形状的数量通常可以使副作用最小化。
                                }
                            }

                            skinnedMeshRenderer.sharedMesh = mesh;
                        }

                        // 杂项
                        skinnedMeshRenderer.skinnedMotionVectors = reader.Read<bool>();
                        skinnedMeshRenderer.updateWhenOffscreen = reader.Read<bool>();

                        Material[] materials = reader.ReadArray<SceneStudioMaterial>().Select((o) => { return o.material; }).ToArray();
                        string[] material_names = reader.ReadArray<string>();

                        for (int j = 0; j < material_names.Length; j++)
                        {
                            materials[j].name = material_names[j];
                            MaterialHelper.UpdataMaterialBlend(materials[j]);
                        }

                        skinnedMeshRenderer.sharedMaterials = materials;

                        break;
                    }
                }
            }

            // 碰撞体
            if (reader.Read<bool>() == true)
            {
                int count_boxCollider = reader.Read<int>();
                for (int i = 0; i < count_boxCollider; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (string id in objs_in_reader.Keys)
                    {
                        if (ID != id) continue;

                        BoxCollider boxCollider = objs_in_reader[id].AddComponent<BoxCollider>();
                        // Fills the freshly added box collider from the stream.
                        reader.Read(boxCollider);

                        break;
                    }
                }
            }
            if (reader.Read<bool>() == true)
            {
                int count_sphereCollider = reader.Read<int>();
                for (int i = 0; i < count_sphereCollider; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (string id in objs_in_reader.Keys)
                    {
                        if (ID != id) continue;

                        SphereCollider sphereCollider = objs_in_reader[id].AddComponent<SphereCollider>();
                        reader.Read(sphereCollider);

                        break;
                    }
                }
            }
            if (reader.Read<bool>() == true)
            {
                int count_capsuleCollider = reader.Read<int>();
                for (int i = 0; i < count_capsuleCollider; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (string id in objs_in_reader.Keys)
                    {
                        if (ID != id) continue;

                        CapsuleCollider capsuleCollider = objs_in_reader[id].AddComponent<CapsuleCollider>();
                        reader.Read(capsuleCollider);

                        break;
                    }
                }
            }

            // 灯光
            if (reader.Read<bool>() == true)
            {
                // Number of light entries; each is an ID followed by the light's data, read into a
                // newly added Light.
                int count_light = reader.Read<int>();
                for (int i = 0; i < count_light; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (string id in objs_in_reader.Keys)
                    {
                        if (ID != id) continue;

                        Light light = objs_in_reader[id].AddComponent<Light>();
                        reader.Read(light);

                        break;
                    }
                }
            }

            // 重新开启
            foreach (string id in objs_in_reader.Keys)
            {
                // ObjectData is added last with each object briefly deactivated, so any Awake or
                // OnEnable it has runs after OverwriteObjectID and after every other component
                // from the file is in place. Each object ends active whatever its saved flag was.
                objs_in_reader[id].SetActive(false);
                objs_in_reader[id].AddComponent<ObjectData>().OverwriteObjectID(id);
                objs_in_reader[id].SetActive(true);
            }
        }

        /// <summary>
        /// Reads the "1.6" layout that Save_2 writes: a shared material table first, then the same
        /// sections as Load_6, with each renderer's materials given as integer keys into that
        /// table.
        /// </summary>
        private static void Load_7(GameObject target, List<Transform> lists, Dictionary<Transform, ParentData> dictionary, ES2Reader reader)
        {
            // 材质
            int[] saved_material_ids = new int[0];
            SceneStudioMaterial[] saved_materials = new SceneStudioMaterial[0];
            string[] saved_material_names = new string[0];
            Dictionary<int, Material> dictionary_material = new Dictionary<int, Material>();
            // The three arrays are read in the order Save_2 wrote them: keys, wrapped materials,
            // names.
            if (reader.Read<bool>() == true)
            {
                saved_material_ids = reader.ReadArray<int>();
                saved_materials = reader.ReadArray<SceneStudioMaterial>();
                saved_material_names = reader.ReadArray<string>();

                // The arrays are parallel: entry i of the keys maps to entry i of the materials,
                // renamed from entry i of the names. Assigning through the indexer means a
                // repeated key keeps the last material.
                for (int i = 0; i < saved_materials.Length; i++)
                {
                    saved_materials[i].material.name = saved_material_names[i];
                    dictionary_material[saved_material_ids[i]] = saved_materials[i].material;
                }
            }

            // 读取层级数据
            int count = reader.Read<int>();
            Dictionary<string, GameObject> objs_in_reader = new Dictionary<string, GameObject>();
            for (int i = 0; i < count; i++)
            {
                // Every object goes into lists; the reparent pass in Load depends on the
                // ObjectData attached at the end of this method.
                GameObject obj = reader.Read<Transform>().gameObject;

                lists.Add(obj.transform);
                string ObjID = reader.Read<string>();

                // 记录ID，以便读取器在全部对象中还原其余组件数据
                objs_in_reader.Add(ObjID, obj);

                obj.isStatic = reader.Read<bool>();
                obj.tag = reader.Read<string>();
                obj.layer = reader.Read<int>();
                obj.name = reader.Read<string>();

                reader.Read<bool>();

                // 先设为模型的根目录，保证安全
                obj.transform.parent = target.transform;

                // 记录父级的顺序性
                if (reader.Read<bool>() == true)
                {
                    // 不进行转换
                    dictionary.Add(obj.transform, new ParentData() { id = "root", index = 0 });
                }
                else
                {
                    // 记录数据到集合中，稍后处理子对象的顺序性
                    dictionary.Add(obj.transform, new ParentData() { id = reader.Read<string>(), index = reader.Read<int>() });
                }
            }

            // 顶点数据
            if (reader.Read<bool>() == true)
            {
                // Number of MeshFilter entries; material data here is a key array instead of
                // wrapped materials.
                int count_meshfilter = reader.Read<int>();
                for (int i = 0; i < count_meshfilter; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (string id in objs_in_reader.Keys)
                    {
                        if (ID != id) continue;

                        MeshFilter meshFilter = objs_in_reader[id].AddComponent<MeshFilter>();
                        meshFilter.sharedMesh = reader.Read<Mesh>();

                        // 材质
                        if (reader.Read<bool>() == false) break;

                        MeshRenderer meshRenderer = objs_in_reader[id].AddComponent<MeshRenderer>();
                        // Each key becomes the shared Material from the table, so renderers that
                        // used one material when saved use one Material object after loading. A
                        // key missing from the table throws KeyNotFoundException.
                        Material[] materials = reader.ReadArray<int>().ToList().Select((o) => { return dictionary_material[o]; }).ToArray();

                        for (int j = 0; j < materials.Length; j++)
                        {
                            // Names are already set from the table, so only the blend update is
                            // applied. A material shared by several renderers receives it once per
                            // use.
                            MaterialHelper.UpdataMaterialBlend(materials[j]);
                        }

                        meshRenderer.sharedMaterials = materials;

                        break;
                    }
                }
            }

            // 蒙皮模型
            if (reader.Read<bool>() == true)
            {
                // Number of skinned renderer entries; the layout matches Load_6 apart from the
                // material key array at the end.
                int count_skinnedmeshrenderer = reader.Read<int>();
                for (int i = 0; i < count_skinnedmeshrenderer; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (string id in objs_in_reader.Keys)
                    {
                        if (ID != id) continue;

                        SkinnedMeshRenderer skinnedMeshRenderer = objs_in_reader[id].AddComponent<SkinnedMeshRenderer>();

                        // 绑定
                        string[] bones_id = reader.ReadArray<string>();
                        List<Transform> bones = new List<Transform>();
                        for (int j = 0; j < bones_id.Length; j++)
                        {
                            foreach (string bone_in_reader_id in objs_in_reader.Keys)
                            {
                                if (bone_in_reader_id == bones_id[j])
                                {
                                    bones.Add(objs_in_reader[bone_in_reader_id].transform);
                                    break;
                                }
                            }
                        }
                        skinnedMeshRenderer.bones = bones.ToArray();

                        skinnedMeshRenderer.quality = (SkinQuality)reader.Read<int>();

                        bool have_mesh = reader.Read<bool>();
                        if (have_mesh == true)
                        {
                            Mesh mesh = reader.Read<Mesh>();

                            int blendShapeCount = reader.Read<int>();
                            for (int blendShapeIndex = 0; blendShapeIndex < blendShapeCount; blendShapeIndex++)
                            {
                                int frameCount = reader.Read<int>();
                                string shapeName = reader.Read<string>();
                                for (int frameIndex = 0; frameIndex < frameCount; ++frameIndex)
                                {
                                    float weight = reader.Read<float>();

                                    // 在当前权重下的形变数据
                                    Vector3[] deltaVertices = reader.ReadArray<Vector3>();
                                    Vector3[] deltaNormals = reader.ReadArray<Vector3>();
                                    Vector3[] deltaTangents = reader.ReadArray<Vector3>();

                                    // 添加帧数据
                                    // Unity逻辑：添加形变帧至指定的混合形状成员中。混合形状需要一个增量帧，该帧定义了每个顶点的形状。
                                    // 如果切换混合形状成员，则其权重为0，并且不会发生任何影响。如果增加权重，则混合形状将影响模型。
                                    mesh.AddBlendShapeFrame(shapeName, weight, deltaVertices, deltaNormals, deltaTangents);
                                    // 如果你想让游戏对象看起来混合了多个混合形状，那么你需要为每个混合形状设定适当的权重。
                                    // 当你使用多个混合形状时，它们之间可能会出现副作用。副作用程度与你用于描述混合成员的单一混合成形的数量有关。
                                    // 减少单个混合形状的数量通常可以使副作用最小化。
                                }
                            }

                            skinnedMeshRenderer.sharedMesh = mesh;
                        }

                        // 杂项
                        skinnedMeshRenderer.skinnedMotionVectors = reader.Read<bool>();
                        skinnedMeshRenderer.updateWhenOffscreen = reader.Read<bool>();

                        // Resolved through the same table as the MeshFilter section, so a Material
                        // shared between a mesh and a skinned renderer stays one object.
                        Material[] materials = reader.ReadArray<int>().ToList().Select((o) => { return dictionary_material[o]; }).ToArray();

                        for (int j = 0; j < materials.Length; j++)
                        {
                            MaterialHelper.UpdataMaterialBlend(materials[j]);
                        }

                        skinnedMeshRenderer.sharedMaterials = materials;

                        break;
                    }
                }
            }

            // 碰撞体
            if (reader.Read<bool>() == true)
            {
                int count_boxCollider = reader.Read<int>();
                for (int i = 0; i < count_boxCollider; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (string id in objs_in_reader.Keys)
                    {
                        if (ID != id) continue;

                        BoxCollider boxCollider = objs_in_reader[id].AddComponent<BoxCollider>();
                        // Fills the freshly added box collider from the stream.
                        reader.Read(boxCollider);

                        break;
                    }
                }
            }
            if (reader.Read<bool>() == true)
            {
                int count_sphereCollider = reader.Read<int>();
                for (int i = 0; i < count_sphereCollider; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (string id in objs_in_reader.Keys)
                    {
                        if (ID != id) continue;

                        SphereCollider sphereCollider = objs_in_reader[id].AddComponent<SphereCollider>();
                        reader.Read(sphereCollider);

                        break;
                    }
                }
            }
            if (reader.Read<bool>() == true)
            {
                int count_capsuleCollider = reader.Read<int>();
                for (int i = 0; i < count_capsuleCollider; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (string id in objs_in_reader.Keys)
                    {
                        if (ID != id) continue;

                        CapsuleCollider capsuleCollider = objs_in_reader[id].AddComponent<CapsuleCollider>();
                        reader.Read(capsuleCollider);

                        break;
                    }
                }
            }

            // 灯光
            if (reader.Read<bool>() == true)
            {
                // Number of light entries, read after all collider sections.
                int count_light = reader.Read<int>();
                for (int i = 0; i < count_light; i++)
                {
                    string ID = reader.Read<string>();
                    foreach (string id in objs_in_reader.Keys)
                    {
                        if (ID != id) continue;

                        Light light = objs_in_reader[id].AddComponent<Light>();
                        reader.Read(light);

                        break;
                    }
                }
            }

            // 重新开启
            foreach (string id in objs_in_reader.Keys)
            {
                // Same deferred step as Load_6: IDs are attached only after every section has been
                // read, while each object is briefly inactive.
                objs_in_reader[id].SetActive(false);
                objs_in_reader[id].AddComponent<ObjectData>().OverwriteObjectID(id);
                objs_in_reader[id].SetActive(true);
            }
        }

        #endregion
    }
}
