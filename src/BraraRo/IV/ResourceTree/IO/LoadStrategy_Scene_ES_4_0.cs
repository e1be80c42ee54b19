/*
 * Reads a scene project stream written as one fixed sequence of ES2 values and rebuilds it as
 * GameObjects under a new scene root, filling resource.SceneData. Object records come first and
 * the objects are then parented. Each later section (ids, meshes, renderers, colliders, lights,
 * custom data, animation clips) is read in its own pass over the stored objects, one record per
 * object, so the read order must match the writer exactly. Scene-level custom data and timelines
 * are read between those passes. Studio resources that are not yet initialized load
 * asynchronously: each pending wait raises Counter, each callback lowers it, and Loaded runs once
 * Finish is set and Counter is back at zero.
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
    /// 工程文件加载策略（.asset）同步形式
    /// </summary>
    public class LoadStrategy_Scene_ES_4_0 : LoadStrategy_ES<SceneResource>
    {
        public static Predicate<IResourceNode> Match = resource =>
            resource is SceneResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file"; // ignore by inspector

        /// <summary>
        /// 加载器计数器
        /// </summary>
        protected int counter = 0;

        /// <summary>
        /// 加载完成标志
        /// </summary>
        protected bool finish = false;

        public LoadStrategy_Scene_ES_4_0(Uri uri) : base(uri)
        {
        }

        /// <summary>
        /// 计数器
        /// </summary>
        protected int Counter
        {
            get => counter;
            // Every change re-checks completion, so the decrement that brings the count to zero
            // after Finish was set is what fires Loaded; while Finish is still false the count may
            // reach zero without firing anything.
            set
            {
                counter = value;
                if (finish && counter == 0)
                {
                    Loaded();
                }
            }
        }

        /// <summary>
        /// 加载完成标志
        /// </summary>
        public bool Finish
        {
            get => finish;
            // Setting Finish to true while no resource wait is pending fires Loaded at once;
            // otherwise the last Counter decrement fires it.
            protected set
            {
                
                finish = value;
                if (finish && counter == 0)
                {
                    Loaded();
                }
            }
        }

        public override void Load(SceneResource resource, ContainerNode root)
        {
            using (var reader = ES2Reader.Create(Uri.UnescapeDataString(uri.AbsolutePath)))
            {
                Load(root, reader, resource);
            }
        }

        /// <summary>
        /// 解析工程数据
        /// </summary>
        protected void Load(ContainerNode root, ES2Reader reader, SceneResource resource)
        {
            // 保存子对象parent的Guid
            var dictionary_ParentGuid = new Dictionary<GameObject, Guid>();
            // 保存Guid和对象
            var dictionary_Guid = new Dictionary<Guid, GameObject>();

            // sceneRoot receives the first object record and later serves as the owner of every
            // timeline step.
            GameObject sceneRoot = new GameObject();
            // SceneData is attached before any section is read because the scene custom data,
            // timeline and object custom-data passes all write into it or read its Root.
            resource.SceneData = sceneRoot.AddComponent<SceneData>();

            // Three leading strings precede the object count and are consumed here in order so
            // that the reader reaches the count.
            var header = reader.Read<string>();
            var app_version = reader.Read<string>();
            var asset_version = reader.Read<string>();
            //读取场景下的物体数量
            var amount = reader.Read<int>();
            //第一个物体的信息在加载的时候会加载到预先创建的场景物体里
            LoadModelTranform(sceneRoot, reader, dictionary_ParentGuid, dictionary_Guid);
            // The first record is always read into sceneRoot and the loop reads the remaining
            // amount - 1; with amount 3 the scene holds sceneRoot plus two new objects.
            for (int i = 0; i < amount - 1; i++)
            {
                LoadModelTranform(new GameObject(), reader, dictionary_ParentGuid, dictionary_Guid);
            }

            // parent赋值
            List<GameObject> orderGameObject = new List<GameObject>();
            // Parenting waits until every object exists because a record may name a parent that
            // appears later in the file. A child whose parent guid was never stored stays at the
            // top level.
            if (dictionary_ParentGuid != null && dictionary_ParentGuid.Count >= 0 &&
                dictionary_Guid != null && dictionary_Guid.Count >= 0)
            {
                foreach (var item in dictionary_ParentGuid)
                {
                    if (dictionary_Guid.ContainsKey(item.Value))
                    {
                        var child = item.Key.name;
                        var parent = dictionary_Guid[item.Value].name;
                        // worldPositionStays is false so the transform values read from the file
                        // stay local to the new parent.
                        item.Key.transform.SetParent(dictionary_Guid[item.Value].transform, false);
                    }
                }
            }

            //加载guID必须通过gameobject添加组件加载
            //所有GameObject创建合成后，开始执行别的信息的加载
            foreach (var item in dictionary_Guid.Values)
            {
                // Each following pass walks dictionary_Guid.Values and reads exactly one record
                // per stored object, so the writer must emit records in the same object order.
                // ObjectData must be added in this pass, before LoadCustomData looks it up with
                // GetComponent.
                LoadGUID(item, reader);
            }

            foreach (var item in dictionary_Guid.Values)
            {
                LoadMeshFilter(item, reader, root);
            }

            foreach (var item in dictionary_Guid.Values)
            {
                LoadMeshRender(item, reader, root);
            }

            foreach (var item in dictionary_Guid.Values)
            {
                LoadSkinnedMeshRenderer(item, reader, root, dictionary_Guid);
            }

            foreach (var item in dictionary_Guid.Values)
            {
                // Colliders are read in three passes, sphere, then box, then capsule, each with
                // one record per object.
                LoadCollider<SphereCollider>(item, reader);
            }

            foreach (var item in dictionary_Guid.Values)
            {
                LoadCollider<BoxCollider>(item, reader);
            }

            foreach (var item in dictionary_Guid.Values)
            {
                LoadCollider<CapsuleCollider>(item, reader);
            }

            foreach (var item in dictionary_Guid.Values)
            {
                LoadLight(item, reader);
            }

            foreach (var item in dictionary_Guid.Values)
            {
                // Object custom data receives SceneData.Root as the object argument for value
                // reading.
                LoadCustomData(item, reader, root, resource.SceneData.Root);
            }

            // Scene-level custom data sits in the stream after all per-object custom data and
            // before the timelines.
            LoadSceneCustomData(resource, reader, root);

            // Timeline steps are owned by sceneRoot, while value reading inside timelines receives
            // SceneData.Root.
            LoadTimelines(resource, reader, dictionary_Guid, root, sceneRoot, resource.SceneData.Root);

            foreach (var item in dictionary_Guid.Values)
            {
                // The animation clip pass comes last in the stream, after the timeline section.
                LoadBundleAnimation(item, reader, root);
            }

            if (dictionary_ParentGuid != null && dictionary_ParentGuid.Count >= 0)
            {
                dictionary_ParentGuid.Clear();
            }

            if (dictionary_Guid != null && dictionary_Guid.Count >= 0)
            {
                dictionary_Guid.Clear();
            }

            // Finish is set only after the whole stream is consumed; if no resource wait is
            // pending Loaded runs now, otherwise the final callback runs it.
            Finish = true;
        }

        /// <summary>
        /// 加载并实例化对象
        /// </summary>
        private void LoadModelTranform(GameObject @object, ES2Reader reader,
            Dictionary<GameObject, Guid> dictionary_ParentGuid,
            Dictionary<Guid, GameObject> dictionary_Guid)
        {
            // Record layout: object guid, transform, name, a has-parent flag and, only when that
            // flag is true, the parent guid.
            var guid = reader.Read<Guid>();
            // The transform values are read straight into the given object's Transform.
            reader.Read<Transform>(@object.transform);
            var name = reader.Read<string>();
            @object.name = name;

            // A guid seen before keeps its first object; the later object is still named and
            // transformed but is not stored, so no later pass reads records for it.
            if (dictionary_Guid != null && !dictionary_Guid.ContainsKey(guid))
            {
                //加载完物体对象后将saveData中guid添加入字典后续遍历
                dictionary_Guid.Add(guid, @object);
            }

            var haveParent = reader.Read<bool>();
            if (haveParent)
            {
                var parentGuid = reader.Read<Guid>();
                // The parent guid is only remembered here; the parent is resolved after every
                // object has been read.
                if (dictionary_ParentGuid != null && !dictionary_ParentGuid.ContainsKey(@object))
                {
                    dictionary_ParentGuid.Add(@object, parentGuid);
                }
            }
        }

        /// <summary>
        /// 加载模型体Guid
        /// </summary>
        private void LoadGUID(GameObject @object, ES2Reader reader)
        {
            // This pass reads a second guid per object and stores it on a new ObjectData
            // component; it is a separate read from the record guid used as the dictionary key.
            var guid = reader.Read<Guid>();
            ObjectData ob = @object.AddComponent<ObjectData>();
            ob.Guid = guid;
        }

        /// <summary>
        /// 加载meshfilter组件
        /// </summary>
        private void LoadMeshFilter(GameObject @object, ES2Reader reader, ContainerNode root)
        {
            // Layout: component flag, then a mesh flag and, only when set, the mesh resource guid;
            // nothing else follows, so returning early keeps the reader aligned.
            var hascomponent = reader.Read<bool>();
            if (!hascomponent) return;

            var meshFilter = @object.AddComponent<MeshFilter>();

            //添加mesh资源
            var hasmesh = reader.Read<bool>();
            if (hasmesh)
            {
                var guid = reader.Read<Guid>();
                // The guid is searched under the studio node; when no mesh resource is found the
                // filter stays without a mesh.
                var meshRes = root["studio"].FindNodeByID<MeshResource>(guid, true);
                if (meshRes == null) return;
                if (!meshRes.Initialized)
                {
                    meshRes.Load(root);
                    // Counter is raised before the wait is registered and lowered in the callback
                    // whether or not the load succeeded, so a failed mesh still lets loading
                    // finish.
                    Counter++;
                    meshRes.WaitResource(res =>
                    {
                        if (res.success)
                        {
                            meshFilter.sharedMesh = meshRes.Mesh;
                        }

                        Counter--;
                    });
                }
                else
                {
                    meshFilter.sharedMesh = meshRes.Mesh;
                }
            }
        }

        /// <summary>
        /// 加载meshrender及材质
        /// </summary>
        private void LoadMeshRender(GameObject @object, ES2Reader reader, ContainerNode root)
        {
            var hascomponent = reader.Read<bool>();
            if (!hascomponent) return;

            var meshRender = @object.AddComponent<MeshRenderer>();

            // Layout after the component flag: a material flag and, when set, an array of material
            // guids.
            var hasMat = reader.Read<bool>();
            if (hasMat)
            {
                var materialGuids = reader.ReadArray<Guid>();
                var materials = new Material[materialGuids.Length];
                // The array is assigned once with empty slots so the renderer has one slot per
                // guid from the start; a guid with no resource leaves its slot null.
                meshRender.sharedMaterials = materials;
                for (int i = 0; i < materialGuids.Length; i++)
                {
                    var matRes = root["studio"].FindNodeByID<MaterialResource>(materialGuids[i], true);
                    if (matRes != null)
                    {
                        if (matRes.Initialized)
                        {
                            materials[i] = matRes.Material;
                            // The renderer keeps its own copy of the array, so it is assigned
                            // again after every slot change.
                            meshRender.sharedMaterials = materials;
                        }
                        else
                        {
                            // index copies i because a for variable is shared by all iterations;
                            // with two guids a callback using i would see 2 after the loop and
                            // write past the end of the array.
                            int index = i;
                            matRes.Load(root);
                            Counter++;
                            matRes.WaitResource(res =>
                            {
                                if (res.success)
                                {
                                    materials[index] = matRes.Material;
                                    meshRender.sharedMaterials = materials;
                                }

                                Counter--;
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Layout: component flag, bone guid array, quality int, skinned motion vectors flag,
        /// update-when-offscreen flag, mesh flag with optional mesh guid, then material flag with
        /// optional material guid array.
        /// </summary>
        private void LoadSkinnedMeshRenderer(GameObject @object, ES2Reader reader, ContainerNode root,
            Dictionary<Guid, GameObject> dictionary_Guid)
        {
            var hascomponent = reader.Read<bool>();
            if (!hascomponent) return;

            var skinnedMeshRenderer = @object.AddComponent<SkinnedMeshRenderer>();
            //添加骨骼信息及其他属性信息
            var boneIDs = reader.ReadArray<Guid>();

            // Bones map to stored objects' transforms by guid; an unknown guid becomes a null
            // entry so later bones keep their positions in the array.
            skinnedMeshRenderer.bones = boneIDs.Select(o => { return dictionary_Guid.ContainsKey(o) ? dictionary_Guid[o].transform : null; }).ToArray();
            // The stored int is cast directly to SkinQuality.
            skinnedMeshRenderer.quality = (SkinQuality) reader.Read<int>();
            skinnedMeshRenderer.skinnedMotionVectors = reader.Read<bool>();
            skinnedMeshRenderer.updateWhenOffscreen = reader.Read<bool>();

            //添加mesh数据
            var hasmesh = reader.Read<bool>();
            if (hasmesh)
            {
                var id = reader.Read<Guid>();
                var meshRes = root["studio"].FindNodeByID<MeshResource>(id, true);
                // Unlike LoadMeshFilter this branch must not return, because the material section
                // still follows in the stream.
                if (meshRes == null)
                {
                    // 未找到网格资源时继续读取后续材质数据
                }
                else if (!meshRes.Initialized)
                {
                    meshRes.Load(root);
                    Counter++;
                    meshRes.WaitResource(res =>
                    {
                        if (res.success)
                        {
                            skinnedMeshRenderer.sharedMesh = meshRes.Mesh;
                        }

                        Counter--;
                    });
                }
                else
                {
                    skinnedMeshRenderer.sharedMesh = meshRes.Mesh;
                }
            }

            var hasMat = reader.Read<bool>();
            if (hasMat)
            {
                var materialGuids = reader.ReadArray<Guid>();
                var materials = new Material[materialGuids.Length];
                // Same slot handling as LoadMeshRender: empty slots first, reassignment after each
                // fill, and a copied index for the callback.
                skinnedMeshRenderer.sharedMaterials = materials;
                for (int i = 0; i < materialGuids.Length; i++)
                {
                    var matRes = root["studio"].FindNodeByID<MaterialResource>(materialGuids[i], true);
                    if (matRes != null)
                    {
                        if (matRes.Initialized)
                        {
                            materials[i] = matRes.Material;
                            skinnedMeshRenderer.sharedMaterials = materials;
                        }
                        else
                        {
                            int index = i;
                            matRes.Load(root);
                            Counter++;
                            matRes.WaitResource(res =>
                            {
                                if (res.success)
                                {
                                    materials[index] = matRes.Material;
                                    skinnedMeshRenderer.sharedMaterials = materials;
                                }

                                Counter--;
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载碰撞器
        /// </summary>
        private void LoadCollider<T>(GameObject @object, ES2Reader reader) where T : Collider
        {
            var hascomponent = reader.Read<bool>();
            if (!hascomponent) return;

            // Layout: component flag, collider count, then the collider array. Components are
            // added first so ReadArray fills those instances; a count of 2 adds two colliders of
            // type T.
            var collidernumber = reader.Read<int>();
            var colliders = new T[collidernumber];
            for (int i = 0; i < collidernumber; i++)
            {
                colliders[i] = @object.AddComponent<T>();
            }

            reader.ReadArray<T>(colliders);
        }

        /// <summary>
        /// 灯光
        /// </summary>
        private void LoadLight(GameObject @object, ES2Reader reader)
        {
            var hasLight = reader.Read<bool>();
            if (!hasLight) return;
            var light = @object.AddComponent<Light>();
            // The light settings are read straight into the newly added component.
            reader.Read(light);
        }

        //读取背包
        private void LoadCustomData(GameObject @object, ES2Reader reader, ContainerNode root, GameObject gameObject)
        {
            // Layout per object: entry count, then per entry a name, a field count, a type name,
            // key and value per field, and a template guid stored as a byte array.
            var count = reader.Read<int>();
            for (var i = 0; i < count; i++)
            {
                CustomData customData = new CustomData();
                customData.Name = reader.Read<string>();
                var datacount = reader.Read<int>();
                for (var j = 0; j < datacount; j++)
                {
                    var typeName = reader.Read<string>();
                    var key = reader.Read<string>();
                    // The value is read with the type name just read; the field instance comes
                    // from CustomDataTypeHelper for that same type name.
                    var value = ReadUntypedValue(reader, typeName, root, gameObject);
                    var field = CustomDataTypeHelper.GetCustomField(typeName);
                    field.Name = key;
                    field.Value = value;
                    customData.Fields.Add(field);
                }

                // The Guid constructor needs exactly 16 bytes and throws for any other array
                // length.
                var templateGuid = new Guid(reader.ReadArray<byte>());
                var templateRes = root["studio"].FindNodeByID<CustomDataTemplateResource>(templateGuid, true);
                // With an uninitialized template the entry is added only after a successful
                // template load, so a failed template drops it; when no template is found the
                // entry is added without one.
                if (templateRes != null)
                {
                    if (!templateRes.Initialized)
                    {
                        templateRes.Load(root);
                        Counter++;
                        templateRes.WaitResource(res =>
                        {
                            if (res.success)
                            {
                                customData.Template = templateRes.CustomDataTemplate;
                                // GetComponent finds the ObjectData added in the earlier LoadGUID
                                // pass.
                                @object.GetComponent<ObjectData>().CustomDataList.Add(customData);
                            }

                            Counter--;
                        });
                    }
                    else
                    {
                        customData.Template = templateRes.CustomDataTemplate;
                        @object.GetComponent<ObjectData>().CustomDataList.Add(customData);
                    }
                }
                else
                {
                    @object.GetComponent<ObjectData>().CustomDataList.Add(customData);
                }
            }
        }

        /// <summary>
        /// 读取场景级自定义数据
        /// </summary>
        private void LoadSceneCustomData(SceneResource resource, ES2Reader reader, ContainerNode root)
        {
            var count = reader.Read<int>();
            // The scene list is cleared before reading, so loading replaces rather than appends;
            // entries waiting on a template are added later by their callbacks.
            resource.SceneData.CustomDataList.Clear();
            for (var i = 0; i < count; i++)
            {
                CustomData customData = new CustomData();
                customData.Name = reader.Read<string>();
                var datacount = reader.Read<int>();
                for (var j = 0; j < datacount; j++)
                {
                    var typeName = reader.Read<string>();
                    var key = reader.Read<string>();
                    // Scene-level values are read with no object argument.
                    var value = ReadUntypedValue(reader, typeName, root, null);
                    var field = CustomDataTypeHelper.GetCustomField(typeName);
                    field.Name = key;
                    field.Value = value;
                    customData.Fields.Add(field);
                }

                var templateGuid = new Guid(reader.ReadArray<byte>());
                var templateRes = root["studio"].FindNodeByID<CustomDataTemplateResource>(templateGuid, true);
                if (templateRes != null)
                {
                    if (!templateRes.Initialized)
                    {
                        templateRes.Load(root);
                        Counter++;
                        templateRes.WaitResource(res =>
                        {
                            if (res.success)
                            {
                                customData.Template = templateRes.CustomDataTemplate;
                                resource.SceneData.CustomDataList.Add(customData);
                            }

                            Counter--;
                        });
                    }
                    else
                    {
                        customData.Template = templateRes.CustomDataTemplate;
                        resource.SceneData.CustomDataList.Add(customData);
                    }
                }
                else
                {
                    resource.SceneData.CustomDataList.Add(customData);
                }
            }
        }

        /// <summary>
        /// 读取时间线数据
        /// </summary>
        private void LoadTimelines(SceneResource resource, ES2Reader reader, Dictionary<Guid, GameObject> objDic,
            ContainerNode root, GameObject @object, GameObject rootObject)
        {
            var version = reader.Read<string>();
            // Only the string 1.0 leads to parsing; any other version consumes nothing past
            // itself, and the animation clip pass reads next.
            if (version == "1.0")
            {
                LoadTimelines_1_0(resource, reader, objDic, root, @object, rootObject);
            }
        }

        /// <summary>
        /// 读取1.0版本的时间线数据
        /// </summary>
        private void LoadTimelines_1_0(SceneResource resource, ES2Reader reader, Dictionary<Guid, GameObject> objDic,
            ContainerNode root, GameObject @object, GameObject rootObject)
        {
            // Layout per timeline: name, image guid string, transform records, animation groups,
            // then custom data entries.
            var timelinesCount = reader.Read<int>();
            List<AnimationStepData> descriptions = new List<AnimationStepData>();
            for (int i = 0; i < timelinesCount; i++)
            {
                var timelineDescription = new AnimationStepData(@object);

                timelineDescription.Name = reader.Read<string>();
                // new Guid(string) throws when the stored string is not in a guid format.
                timelineDescription.ImageReferenced = new Guid(reader.Read<string>());

                var recordCount = reader.Read<int>();
                var recordDic = new Dictionary<Guid, AnimationStepData.RecordTransform>();
                for (int j = 0; j < recordCount; j++)
                {
                    Guid guid = reader.Read<Guid>();
                    // Records for objects not in the scene are still consumed, position, rotation,
                    // scale and active flag, so the next record starts at the right place.
                    if (!objDic.ContainsKey(guid))
                    {
                        reader.Read<Vector3>();
                        reader.Read<Quaternion>();
                        reader.Read<Vector3>();
                        reader.Read<bool>();
                        continue;
                    }
                    var info = new AnimationStepData.RecordTransform(objDic[guid].transform, false);
                    info.localPosition = reader.Read<Vector3>();
                    info.localRotation = reader.Read<Quaternion>();
                    info.localScale = reader.Read<Vector3>();
                    info.active = reader.Read<bool>();
                    // A guid recorded twice within one timeline makes Add throw.
                    recordDic.Add(guid, info);
                }

                timelineDescription.RecordDic = recordDic;

                var groupsCount = reader.Read<int>();
                for (int j = 0; j < groupsCount; j++)
                {
                    var group = new AnimationGroupData();
                    group.Name = reader.Read<string>();

                    var animCount = reader.Read<int>();
                    for (int k = 0; k < animCount; k++)
                    {
                        // An unknown item type yields null, which is still added to the group.
                        group.Animations.Add(LoadAnimationItem_1_0(reader, objDic, root, rootObject));
                    }

                    timelineDescription.Groups.Add(group);
                }

                var customDataCount = reader.Read<int>();
                for (var j = 0; j < customDataCount; j++)
                {
                    CustomData customData = new CustomData();
                    customData.Name = reader.Read<string>();
                    var datacount = reader.Read<int>();
                    for (var k = 0; k < datacount; k++)
                    {
                        var typeName = reader.Read<string>();
                        var key = reader.Read<string>();
                        var value = ReadUntypedValue(reader, typeName, root, rootObject);
                        var field = CustomDataTypeHelper.GetCustomField(typeName);
                        field.Name = key;
                        field.Value = value;
                        customData.Fields.Add(field);
                    }

                    var templateGuid = new Guid(reader.ReadArray<byte>());
                    var templateRes = root["studio"].FindNodeByID<CustomDataTemplateResource>(templateGuid, true);
                    if (templateRes != null)
                    {
                        if (!templateRes.Initialized)
                        {
                            templateRes.Load(root);
                            Counter++;
                            // Same template rule as object custom data: the entry joins the
                            // timeline only on a successful template load.
                            templateRes.WaitResource(res =>
                            {
                                if (res.success)
                                {
                                    customData.Template = templateRes.CustomDataTemplate;
                                    timelineDescription.CustomDatas.Add(customData);
                                }

                                Counter--;
                            });
                        }
                        else
                        {
                            customData.Template = templateRes.CustomDataTemplate;
                            timelineDescription.CustomDatas.Add(customData);
                        }
                    }
                    else
                    {
                        timelineDescription.CustomDatas.Add(customData);
                    }
                }

                descriptions.Add(timelineDescription);
            }


            // All timelines are built first and then replace the scene's list in one step.
            resource.SceneData.TimelineData.SceneTimelineData.Clear();
            resource.SceneData.TimelineData.SceneTimelineData.AddRange(descriptions);
        }

        /// <summary>
        /// 读取动画项
        /// </summary>
        private AnimationItemData LoadAnimationItem_1_0(ES2Reader reader, Dictionary<Guid, GameObject> objDic,
            ContainerNode root, GameObject rootObject)
        {
            // The leading int selects the item layout, and the cases order their fields
            // differently: Active stores its flag before its name, while Transform and Model store
            // the name right after the target guid.
            var type = reader.Read<int>();
            switch (type)
            {
                case (int)AnimationItemType.Transform:
                    var tweenAnim = new TweenAnimationItemData();
                    var tweenGuid = reader.Read<Guid>();
                    if (objDic.ContainsKey(tweenGuid))
                    {
                        // A target guid not found in the scene leaves Target null while the
                        // remaining fields are still read.
                        tweenAnim.Target = objDic[tweenGuid].transform;
                    }

                    tweenAnim.Name = reader.Read<string>();
                    tweenAnim.PositionActive = reader.Read<bool>();
                    tweenAnim.RotationActive = reader.Read<bool>();
                    tweenAnim.ScaleActive = reader.Read<bool>();

                    // Coordinate system and easing are stored as ints and cast directly to their
                    // enums.
                    tweenAnim.TransformType = (TweenAnimationItemData.CoordinateSystemType) reader.Read<int>();
                    tweenAnim.Duration = reader.Read<float>();
                    tweenAnim.TargetPosition = reader.Read<Vector3>();
                    tweenAnim.TargetRotation = reader.Read<Vector3>();
                    tweenAnim.TargetScale = reader.Read<Vector3>();
                    tweenAnim.TransformationType = (TweenAnimationItemData.Ease) reader.Read<int>();
                    return tweenAnim;
                case (int)AnimationItemType.Active:
                    var activeAnim = new ActiveAnimationItemData();
                    var activeGuid = reader.Read<Guid>();
                    if (objDic.ContainsKey(activeGuid))
                    {
                        activeAnim.Target = objDic[activeGuid].transform;
                    }

                    activeAnim.Active = reader.Read<bool>();
                    activeAnim.Name = reader.Read<string>();
                    return activeAnim;
                case (int)AnimationItemType.Model:
                    var modelAnim = new ModelAnimationItemData();
                    var modelGuid = reader.Read<Guid>();
                    if (objDic.ContainsKey(modelGuid))
                    {
                        modelAnim.Target = objDic[modelGuid].transform;
                    }

                    modelAnim.Name = reader.Read<string>();
                    modelAnim.TotalTime = reader.Read<float>();
                    modelAnim.DelayTime = reader.Read<float>();
                    modelAnim.StartTime = reader.Read<float>();

                    modelAnim.Speed = reader.Read<float>();
                    modelAnim.DurationTime = reader.Read<float>();
                    return modelAnim;
                //读取自定义动作
                case (int)AnimationItemType.Custom:
                    CustomAnimationItemData customAnimationItem = new CustomAnimationItemData();
                    CustomData customData = new CustomData();
                    customData.Name = reader.Read<string>();
                    var datacount = reader.Read<int>();
                    for (var k = 0; k < datacount; k++)
                    {
                        var typeName = reader.Read<string>();
                        var key = reader.Read<string>();
                        var value = ReadUntypedValue(reader, typeName, root, rootObject);
                        var field = CustomDataTypeHelper.GetCustomField(typeName);
                        field.Name = key;
                        field.Value = value;
                        customData.Fields.Add(field);
                    }
                    // The custom data is attached before its template resolves, so the item keeps
                    // its fields even when the template load fails.
                    customAnimationItem.AnimationCustomData = customData;

                    var templateGuid = new Guid(reader.ReadArray<byte>());
                    var templateRes = root["studio"].FindNodeByID<CustomDataTemplateResource>(templateGuid, true);
                    if (templateRes != null)
                    {
                        if (!templateRes.Initialized)
                        {
                            templateRes.Load(root);
                            Counter++;
                            templateRes.WaitResource(res =>
                            {
                                if (res.success)
                                {
                                    customData.Template = templateRes.CustomDataTemplate;
                                    customAnimationItem.AnimationCustomData = customData;
                                }

                                Counter--;
                            });
                        }
                        else
                        {
                            customData.Template = templateRes.CustomDataTemplate;
                            customAnimationItem.AnimationCustomData = customData;
                        }
                    }

                    return customAnimationItem;
                // An unknown type reads nothing past the type int and returns null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// 加载动画clip
        /// </summary>
        private void LoadBundleAnimation(GameObject @object, ES2Reader reader, ContainerNode root)
        {
            // Layout: component flag, then a clip flag with an optional animation resource guid;
            // without the component flag nothing more is read.
            var hasClip = reader.Read<bool>();
            var animation = new Animation();
            if (hasClip)
            {
                animation = @object.AddComponent<Animation>();
                // playAutomatically is turned off so the added component does not start on its
                // own.
                animation.playAutomatically = false;
            }
            else
            {
                return;
            }

            var haveClip = reader.Read<bool>();
            if (haveClip)
            {
                var guid = reader.Read<Guid>();
                var animationRes = root["studio"].FindNodeByID<AnimationResource>(guid, true);
                // A missing animation resource leaves the added Animation component without a
                // clip.
                if (animationRes == null) return;
                if (animationRes.Initialized)
                {
                    animation.clip = animationRes.Clip;
                    // The clip becomes the default clip and is also registered under the name
                    // Default, then played and stopped at once.
                    animation.AddClip(animationRes.Clip, "Default");
                    animation.Play();
                    animation.Stop();
                }
                else
                {
                    animationRes.Load(root, false);
                    Counter++;
                    animationRes.WaitResource(res =>
                    {
                        if (res.success)
                        {
                            animation.clip = animationRes.Clip;
                            animation.AddClip(animationRes.Clip, "Default");
                            animation.Play();
                            animation.Stop();
                        }
                        else
                        {
                            // A failed clip load removes the Animation component that was added
                            // for it; Counter is lowered either way.
                            UnityEngine.Object.DestroyImmediate(animation);
                        }

                        Counter--;
                    });
                }
            }
        }
    }
}
