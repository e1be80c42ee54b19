/*
 * Serializes a scene to a local file as a fixed sequence of sections. Save gathers every
 * ObjectData under the scene root, inactive ones included, and writes the header and the object
 * count. It then walks that same array once per section (transforms, ids, meshes, renderers,
 * colliders, lights, custom data), followed by the scene custom data, the timelines and a last
 * per-object pass for bundled animations. Optional data is prefixed with a bool flag, and meshes,
 * materials, templates and clips are written as resource Guids looked up in root, with Guid.Empty
 * or a false flag where none is found. Once the file is written, resource.Info is set to typeName
 * "SCE", version 1.
 */
using BraraRo.IV.RuntimeData;
using BraraRo.IV.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace BraraRo.IV.ResourceTree.IO
{
    public class SaveStrategy_Scene_ES_4_1 : SaveStrategy_ES<SceneResource>
    {
        public SaveStrategy_Scene_ES_4_1(Uri uri) : base(uri)
        {

        }

        /// <summary>
        /// Accepts only scene resources whose URI scheme is file, since Save writes through a local
        /// path.
        /// </summary>
        public static Predicate<IResourceNode> Match = (resource) => resource is SceneResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.UriEscaped) == "file";

        public override void Save(SceneResource resource, ContainerNode root)
        {
            // The path is unescaped so that encoded characters such as %20 become real file-system
            // characters.
            using (ES2Writer writer = ES2Writer.Create(Uri.UnescapeDataString(uri.AbsolutePath)))
            {
                // With no SceneData the method returns inside the using block, so the writer is
                // disposed without Save, and neither Info nor Saved is reached. Otherwise every
                // per-object section below iterates the same array, so a reader must read the
                // count and then each section for all objects in that order. Each section writes
                // something for every object, even if it is only a false flag or a zero count.
                if (resource.SceneData == null)
                    return;

                //取soDataMono数组
                var objectDataMonosArr = resource.SceneData.Root.GetComponentsInChildren<ObjectData>(true);
                //写头文件
                WriteHeader(writer, "sce", 1);
                //写数组长度
                writer.Write(objectDataMonosArr.Length);

                //写入model的位置旋转缩放。包括父子关系
                foreach (var objectData in objectDataMonosArr)
                    SaveModelTranform(objectData.gameObject, writer);

                //写入GUID
                foreach (var objectData in objectDataMonosArr)
                    SaveGUID(objectData.gameObject, writer);

                //写入meshfilter
                foreach (var objectData in objectDataMonosArr)
                    SaveMeshFilter(objectData.gameObject, writer, root);

                //写入MeshRender
                foreach (var objectData in objectDataMonosArr)
                    SaveMeshRender(objectData.gameObject, writer, root);

                //写入SkinMeshRender
                foreach (var objectData in objectDataMonosArr)
                    SaveSkinnedMeshRenderer(objectData.gameObject, writer, root);

                //写入SphereCollider
                foreach (var objectData in objectDataMonosArr)
                    SaveCollider<SphereCollider>(objectData.gameObject, writer);

                //写入BoxCollider
                foreach (var objectData in objectDataMonosArr)
                    SaveCollider<BoxCollider>(objectData.gameObject, writer);

                //写入CapsuleCollider
                foreach (var objectData in objectDataMonosArr)
                    SaveCollider<CapsuleCollider>(objectData.gameObject, writer);

                //写入Light
                foreach (var objectData in objectDataMonosArr)
                    SaveLight(objectData.gameObject, writer);

                //写入ObjectCustomData
                foreach (var objectData in objectDataMonosArr)
                    SaveCustomData(objectData.gameObject, writer, root);

                //写入SceneCustomData
                SaveSceneCustomData(resource, writer, root);

                //写入timeline
                SaveTimelines(resource.SceneData.TimelineData.SceneTimelineData, writer, root);

                //写入BundleAnimation
                foreach (var objectData in objectDataMonosArr)
                    SaveBundleAnimation(objectData.gameObject, writer, root);

                writer.Save(false);
            }

            // The stored Info records typeName "SCE" and version 1, alongside the "sce" header and
            // version passed to WriteHeader, and localUri keeps the path just written.
            resource.Info = new ResourceInfo
            {
                state = ResourceState.Available,
                typeName = "SCE",
                version = 1,
                localUri = uri,
            };

            Saved();
        }

        /// <summary>
        /// Writes the object's Guid, its Transform and its name, then a bool and, when that bool is
        /// true, the parent's Guid. A parent counts only if it carries ObjectData, so an object
        /// under a plain GameObject writes false and its parent link is not stored.
        /// </summary>
        private void SaveModelTranform(GameObject @object, ES2Writer writer)
        {
            writer.Write(@object.GetComponent<ObjectData>().Guid);
            writer.Write(@object.transform);
            writer.Write(@object.name);

            //判断父子关系
            if (@object.transform.parent != null && @object.transform.parent.GetComponent<ObjectData>() != null)
            {
                //有父物体
                writer.Write(true);
                //写父物体的GUID
                writer.Write(@object.transform.parent.GetComponent<ObjectData>().Guid);
            }
            else
            {
                //没有父物体，或父物体没有脚本ObjectData
                writer.Write(false);
            }
        }

        /// <summary>
        /// Writes the Guid a second time in a section of its own, one entry per object in array
        /// order.
        /// </summary>
        private void SaveGUID(GameObject @object, ES2Writer writer)
        {
            var guid = @object.GetComponent<ObjectData>().Guid;
            writer.Write(guid);
        }

        /// <summary>
        /// Writes a flag for a MeshFilter and, when one is present, delegates to SaveMesh, which
        /// adds its own flag. A filter whose sharedMesh is null or not registered in root therefore
        /// writes true, then false.
        /// </summary>
        private void SaveMeshFilter(GameObject @object, ES2Writer writer, ContainerNode root)
        {
            MeshFilter mesh = @object.GetComponent<MeshFilter>();
            var isSave = mesh != null;
            writer.Write(isSave);
            if(isSave)
                SaveMesh(mesh.sharedMesh, writer, root);
        }

        /// <summary>
        /// The MeshRenderer section is a flag followed by the sharedMaterials through
        /// SaveMaterials; objects without the component write only false.
        /// </summary>
        private void SaveMeshRender(GameObject @object, ES2Writer writer, ContainerNode root)
        {
            MeshRenderer render = @object.GetComponent<MeshRenderer>();
            var isSave = render != null;
            writer.Write(isSave);
            if (isSave)
                SaveMaterials(render.sharedMaterials, writer, root);
        }

        /// <summary>
        /// The skinned renderer layout is: flag, bone Guid array, quality as an int,
        /// skinnedMotionVectors, updateWhenOffscreen, then the mesh and materials blocks. This
        /// section carries no field tags, so the order must not change.
        /// </summary>
        private void SaveSkinnedMeshRenderer(GameObject @object, ES2Writer writer, ContainerNode root)
        {
            SkinnedMeshRenderer skinnedMeshRenderer = @object.GetComponent<SkinnedMeshRenderer>();
            var isSave = skinnedMeshRenderer != null;
            writer.Write(isSave);
            if (isSave)
            {
                //保存骨骼
                var guids = skinnedMeshRenderer.bones.Select(o => (o != null && o.GetComponent<ObjectData>() != null) ? o.GetComponent<ObjectData>().Guid : Guid.Empty).ToArray();
                // Bones map to Guids position by position, with Guid.Empty for a missing bone or
                // one without ObjectData, so the array length equals bones.Length. For example,
                // three bones where the middle one lacks ObjectData give [id, Empty, id].
                writer.Write(guids);
                writer.Write((int)skinnedMeshRenderer.quality);
                writer.Write(skinnedMeshRenderer.skinnedMotionVectors);
                writer.Write(skinnedMeshRenderer.updateWhenOffscreen);

                SaveMesh(skinnedMeshRenderer.sharedMesh, writer, root);
                SaveMaterials(skinnedMeshRenderer.sharedMaterials, writer, root);
            }
        }

        /// <summary>
        /// Writes true and the mesh resource's Guid only when the mesh is non-null and root can
        /// find a resource for it; otherwise it writes just false.
        /// </summary>
        private void SaveMesh(Mesh mesh, ES2Writer writer, ContainerNode root)
        {
            var isSave = mesh != null && root.FindResource(mesh) != null;
            writer.Write(isSave);
            if (isSave)
            {
                var res = root.FindResource(mesh);
                writer.Write(res.Guid);
            }
        }

        /// <summary>
        /// A null array writes false alone. Otherwise each slot becomes a Guid, or Guid.Empty for a
        /// null or unregistered material, so slot positions are kept: two materials where only the
        /// second is registered write [Empty, id].
        /// </summary>
        private void SaveMaterials(Material[] materials, ES2Writer writer, ContainerNode root)
        {
            var isSave = materials != null;
            writer.Write(isSave);
            if (!isSave)
                return;
            var guids = materials.Select(o => (o != null && root.FindResource(o) != null) ? root.FindResource(o).Guid : Guid.Empty).ToArray();
            writer.Write(guids);
        }

        /// <summary>
        /// Writes false when the object has no collider of type T; otherwise it writes true, the
        /// count and then the collider array. Save calls this for SphereCollider, BoxCollider and
        /// CapsuleCollider in that order, so colliders of other types are not stored.
        /// </summary>
        private void SaveCollider<T>(GameObject @object, ES2Writer writer) where T : Collider
        {
            T[] collider = @object.GetComponents<T>();
            var isSave = collider != null && collider.Length > 0;
            writer.Write(isSave);
            if(isSave)
            {
                writer.Write<int>(collider.Length);
                writer.Write(collider);
            }
        }

        /// <summary>
        /// Writes a flag, then the Light component when the object has one.
        /// </summary>
        private void SaveLight(GameObject @object, ES2Writer writer)
        {
            Light light = @object.GetComponent<Light>();
            var isSave = light != null;
            writer.Write(isSave);
            if(isSave)
                writer.Write(light);
        }

        /// <summary>
        /// Writes the object's custom data list. It gives the count, then for each entry the name
        /// and the field count, each field's type string, name and value, and finally the
        /// template's resource Guid as a 16-byte array. Guid.Empty's bytes stand in when the
        /// template is null or not found in root. The type string is also handed to
        /// SaveUntypedValue along with the value.
        /// </summary>
        private void SaveCustomData(GameObject @object, ES2Writer writer, ContainerNode root)
        {
            var customDatas = @object.GetComponent<ObjectData>().CustomDataList;
            writer.Write(customDatas.Count);
            foreach (var customData in customDatas)
            {
                writer.Write(customData.Name);
                writer.Write(customData.Fields.Count);
                for (var i = 0; i < customData.Fields.Count; i++)
                {
                    writer.Write(customData.Fields[i].Type.ToString());
                    writer.Write(customData.Fields[i].Name);
                    SaveUntypedValue(writer, customData.Fields[i].Type.ToString(), customData.Fields[i].Value);
                }
                var guid = customData.Template != null && root.FindResource(customData.Template) != null ? root.FindResource(customData.Template).Guid : Guid.Empty;
                writer.Write(guid.ToByteArray());
            }
        }

        /// <summary>
        /// Uses the same layout as the per-object custom data, written once for the scene's own
        /// CustomDataList.
        /// </summary>
        private void SaveSceneCustomData(SceneResource resource, ES2Writer writer, ContainerNode root)
        {
            writer.Write(resource.SceneData.CustomDataList.Count);
            foreach (var customData in resource.SceneData.CustomDataList)
            {
                writer.Write(customData.Name);
                writer.Write(customData.Fields.Count);
                for (var i = 0; i < customData.Fields.Count; i++)
                {
                    writer.Write(customData.Fields[i].Type.ToString());
                    writer.Write(customData.Fields[i].Name);
                    SaveUntypedValue(writer, customData.Fields[i].Type.ToString(), customData.Fields[i].Value);
                }
                var guid = customData.Template != null && root.FindResource(customData.Template) != null ? root.FindResource(customData.Template).Guid : Guid.Empty;
                writer.Write(guid.ToByteArray());
            }
        }

        /// <summary>
        /// The timeline section writes a "1.0" version string and the step count. Then, for each
        /// step, it writes the name, ImageReferenced as a string, the recorded transforms keyed by
        /// object Guid (local position, rotation, scale, active), the groups with their animation
        /// items, and last the step's custom data in the same layout as the object custom data.
        /// </summary>
        private void SaveTimelines(ObservableList<AnimationStepData> animationStepDatas, ES2Writer writer, ContainerNode root)
        {
            writer.Write("1.0");
            writer.Write(animationStepDatas.Count);
            animationStepDatas.ForEach(stepData =>
            {
                writer.Write(stepData.Name);
                writer.Write(stepData.ImageReferenced.ToString());
                writer.Write(stepData.RecordDic.Count);
                // Each record is written as its key followed by four values, and the dictionary's
                // enumeration order decides the record order.
                foreach (KeyValuePair<Guid, AnimationStepData.RecordTransform> preRecord in stepData.RecordDic)
                {
                    writer.Write(preRecord.Key);
                    writer.Write(preRecord.Value.localPosition);
                    writer.Write(preRecord.Value.localRotation);
                    writer.Write(preRecord.Value.localScale);
                    writer.Write(preRecord.Value.active);
                }
                writer.Write(stepData.Groups.Count);
                stepData.Groups.ForEach(animationGroup =>
                {
                    writer.Write(animationGroup.Name);
                    writer.Write(animationGroup.Animations.Count);
                    animationGroup.Animations.ForEach(animationItem =>
                    {
                        SaveAnimationItem(animationItem, writer, root);
                    });
                });

                writer.Write(stepData.CustomDatas.Count);
                foreach (var customData in stepData.CustomDatas)
                {
                    writer.Write(customData.Name);
                    writer.Write(customData.Fields.Count);
                    for (var i = 0; i < customData.Fields.Count; i++)
                    {
                        writer.Write(customData.Fields[i].Type.ToString());
                        writer.Write(customData.Fields[i].Name);
                        SaveUntypedValue(writer, customData.Fields[i].Type.ToString(), customData.Fields[i].Value);
                    }
                    var guid = customData.Template != null && root.FindResource(customData.Template) != null ? root.FindResource(customData.Template).Guid : Guid.Empty;
                    writer.Write(guid.ToByteArray());
                }
            });
        }

        /// <summary>
        /// Each item starts with its AnimationItemType as an int, which tells a reader which layout
        /// follows. Transform, Active and Model items then write the target's Guid, or
        /// default(Guid) when Target is null, so any non-null Target must carry ObjectData. Field
        /// order differs per type: Active writes its flag before the name, while Transform writes
        /// the name first.
        /// </summary>
        private void SaveAnimationItem(AnimationItemData animationItem, ES2Writer writer, ContainerNode root)
        {
            if (animationItem is TweenAnimationItemData)
            {
                writer.Write((int)AnimationItemType.Transform);
                var transformTweenDataItem = animationItem as TweenAnimationItemData;
                var targetGUID = transformTweenDataItem.Target == null ? default(Guid) : transformTweenDataItem.Target.GetComponent<ObjectData>().Guid;
                writer.Write(targetGUID);
                writer.Write(transformTweenDataItem.Name);
                writer.Write(transformTweenDataItem.PositionActive);
                writer.Write(transformTweenDataItem.RotationActive);
                writer.Write(transformTweenDataItem.ScaleActive);
                writer.Write(transformTweenDataItem.TransformType);
                writer.Write(transformTweenDataItem.Duration);
                writer.Write(transformTweenDataItem.TargetPosition);
                writer.Write(transformTweenDataItem.TargetRotation);
                writer.Write(transformTweenDataItem.TargetScale);
                // TransformationType is stored as its int value, while TransformType is passed to
                // Write as it is.
                writer.Write((int)transformTweenDataItem.TransformationType);
            }
            else if (animationItem is ActiveAnimationItemData)
            {
                writer.Write((int)AnimationItemType.Active);
                var activeAnimationItemData = animationItem as ActiveAnimationItemData;
                var targetGUID = activeAnimationItemData.Target == null ? default(Guid) : activeAnimationItemData.Target.GetComponent<ObjectData>().Guid;
                writer.Write(targetGUID);
                writer.Write(activeAnimationItemData.Active);
                writer.Write(activeAnimationItemData.Name);
            }
            else if (animationItem is ModelAnimationItemData)
            {
                writer.Write((int)AnimationItemType.Model);
                var modelAnimationItemData = animationItem as ModelAnimationItemData;
                var targetGUID = modelAnimationItemData.Target == null ? default(Guid) : modelAnimationItemData.Target.GetComponent<ObjectData>().Guid;
                writer.Write(targetGUID);
                writer.Write(modelAnimationItemData.Name);
                writer.Write(modelAnimationItemData.TotalTime);
                writer.Write(modelAnimationItemData.DelayTime);
                writer.Write(modelAnimationItemData.StartTime);
                writer.Write(modelAnimationItemData.Speed);
                writer.Write(modelAnimationItemData.DurationTime);
            }
            else if (animationItem is CustomAnimationItemData)
            {
                writer.Write((int)AnimationItemType.Custom);
                // Custom items carry no target. They write their custom data like the other
                // blocks, but the template id goes out as a Guid rather than as ToByteArray bytes,
                // so a reader must use the matching type here.
                var customData = (animationItem as CustomAnimationItemData).AnimationCustomData;
                writer.Write(customData.Name);
                writer.Write(customData.Fields.Count);
                foreach (ICustomField customField in customData.Fields)
                {
                    writer.Write(customField.Type.ToString());
                    writer.Write(customField.Name);
                    SaveUntypedValue(writer, customField.Type.ToString(), customField.Value);
                }
                var guid = customData.Template != null && root.FindResource(customData.Template) != null ? root.FindResource(customData.Template).Guid : Guid.Empty;
                writer.Write(guid);
            }
        }

        /// <summary>
        /// Writes a flag for an Animation component, then a second flag for whether root has a
        /// resource for its clip, and that resource's Guid when it does. An Animation whose clip is
        /// unregistered writes true, then false.
        /// </summary>
        private void SaveBundleAnimation(GameObject @object, ES2Writer writer, ContainerNode root)
        {
            Animation animation = @object.GetComponent<Animation>();
            var isSave = animation != null;
            writer.Write(isSave);
            if (!isSave)
                return;

            AnimationResource resource = root.FindResource(animation.clip);
            var isResourceSave = resource != null;
            writer.Write(isResourceSave);
            if(isResourceSave && resource != null)
            {
                writer.Write(resource.Guid);
            }
        }
    }
}
