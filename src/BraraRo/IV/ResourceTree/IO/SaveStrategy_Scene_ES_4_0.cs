/*
 * Writes a scene resource to a local file as one sequential Easy Save 2 stream. The stream holds a
 * header, then one section per kind of per-object data, then scene-level custom data, timelines
 * and bundle animations. Every per-object section walks the same ObjectData array in the same
 * order, so a reader can pair the entries of each section by position. Meshes, materials,
 * templates and clips are stored as the Guids of their resources in the given ContainerNode,
 * looked up through FindResource. Match picks which resources this strategy handles.
 */
using BraraRo.IV.Common;
using BraraRo.IV.RuntimeData;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BraraRo.IV.ResourceTree.IO
{
    public class SaveStrategy_Scene_ES_4_0 : SaveStrategy_ES<SceneResource>
    {
        public SaveStrategy_Scene_ES_4_0(Uri uri) : base(uri)
        {
        }

        /// <summary>
        /// Sections must stay in this order and keep their per-object counts, since the stream
        /// carries no section markers and a reader can only locate data by reading everything
        /// before it.
        /// </summary>
        public override void Save(SceneResource resource, ContainerNode root)
        {
            // The file path comes from the URI's absolute path with percent-escapes decoded, so a
            // path containing spaces stored as %20 maps to the real file name.
            using (ES2Writer writer = ES2Writer.Create(Uri.UnescapeDataString(uri.AbsolutePath)))
            {
                // Returning here leaves the method entirely, so neither writer.Save nor Saved runs
                // when there is no scene data.
                if (resource.SceneData == null) return;
                // Passing true includes inactive objects, and GetComponentsInChildren also returns
                // an ObjectData on the root itself, so the scene root can appear as the first
                // entry.
                var objectDatas = resource.SceneData.Root.GetComponentsInChildren<ObjectData>(true);
                var modelObjectDatas = objectDatas;

                #region Write Header
                writer.Write("STUDIO");
                writer.Write("Scene");
                writer.Write("4.0");
                // The object count is written once and governs the length of every per-object
                // section that follows.
                writer.Write(modelObjectDatas.Length);
                #endregion

                #region Write Model Transform
                foreach (ObjectData objectData in modelObjectDatas)
                {
                    SaveModelTranform(objectData.gameObject, writer);
                }
                #endregion
                #region Write Model GUID
                // A second Guid list in the same object order as the transform section.
                foreach (ObjectData objectData in modelObjectDatas)
                {
                    SaveGUID(objectData.gameObject, writer);
                }
                #endregion

                #region Write MeshFilter
                foreach (ObjectData objectData in modelObjectDatas)
                {
                    SaveMeshFilter(objectData.gameObject, writer, root);
                }
                #endregion
                #region Write MeshRender
                foreach (ObjectData objectData in modelObjectDatas)
                {
                    SaveMeshRender(objectData.gameObject, writer, root);
                }
                #endregion
                #region Write SkinnedMeshRenderer
                foreach (ObjectData objectData in modelObjectDatas)
                {
                    SaveSkinnedMeshRenderer(objectData.gameObject, writer, root);
                }
                #endregion
                #region Write SphereCollider
                foreach (ObjectData objectData in modelObjectDatas)
                {
                    SaveCollider<SphereCollider>(objectData.gameObject, writer);
                }
                #endregion
                #region Write BoxCollider
                foreach (ObjectData objectData in modelObjectDatas)
                {
                    SaveCollider<BoxCollider>(objectData.gameObject, writer);
                }
                #endregion
                #region Write CapsuleCollider
                foreach (ObjectData objectData in modelObjectDatas)
                {
                    SaveCollider<CapsuleCollider>(objectData.gameObject, writer);
                }
                #endregion
                #region Write Light
                foreach (ObjectData objectData in modelObjectDatas)
                {
                    SaveLight(objectData.gameObject, writer);
                }
                #endregion
                #region Write CustomData
                foreach (ObjectData objectData in modelObjectDatas)
                {
                    SaveCustomData(objectData.gameObject, writer, root);
                }
                #endregion
                #region Write SceneCustomData
                // Scene-level custom data is written once, after all per-object sections, not once
                // per object.
                SaveSceneCustomData(resource, writer, root);
                #endregion

                #region Write Timelines
                SaveTimelines(resource.SceneData.TimelineData.SceneTimelineData, writer, root);
                #endregion

                #region Write BundleAnimation
                foreach (ObjectData objectData in modelObjectDatas)
                {
                    SaveBundleAnimation(objectData.gameObject, writer, root);
                }
                #endregion

                // All Write calls above only queue data; this call commits it to the file before
                // the using block disposes the writer.
                writer.Save(false);
            }
            // Runs only after a completed save, because the early return above skips it.
            Saved();
        }

        #region 序列化辅助
        /// <summary>
        /// Per object: Guid, transform, name, then a flag and, if set, the parent's Guid. The flag
        /// is false for a top-level object and also for a parent that has no ObjectData, so
        /// hierarchy links are kept only between tracked objects.
        /// </summary>
        private void SaveModelTranform(GameObject @object, ES2Writer writer)
        {
            writer.Write(@object.GetComponent<ObjectData>().Guid);
            writer.Write(@object.transform);
            writer.Write(@object.name);
            if (@object.transform.parent != null && @object.transform.parent.GetComponent<ObjectData>() != null)
            {
                writer.Write(true);
                writer.Write(@object.transform.parent.GetComponent<ObjectData>().Guid);
            }
            else writer.Write(false);
        }
        private void SaveGUID(GameObject @object, ES2Writer writer)
        {
            Guid guid = @object.GetComponent<ObjectData>().Guid;
            writer.Write(guid);
        }
        /// <summary>
        /// Writes a presence flag, and SaveMesh writes a second flag of its own. A MeshFilter whose
        /// mesh is not in the resource tree therefore writes true followed by false.
        /// </summary>
        private void SaveMeshFilter(GameObject @object, ES2Writer writer, ContainerNode root)
        {
            MeshFilter meshFilter = @object.GetComponent<MeshFilter>();
            bool have = meshFilter != null;
            writer.Write(have);
            if (have) SaveMesh(meshFilter.sharedMesh, writer, root);
        }
        private void SaveMeshRender(GameObject @object, ES2Writer writer, ContainerNode root)
        {
            MeshRenderer meshRender = @object.GetComponent<MeshRenderer>();
            bool have = meshRender != null;
            writer.Write(have);
            if (have) SaveMaterials(meshRender.sharedMaterials, writer, root);
        }
        /// <summary>
        /// Bone Guids, quality, the two flags, mesh and materials are written only when the
        /// component exists, in this order.
        /// </summary>
        private void SaveSkinnedMeshRenderer(GameObject @object, ES2Writer writer, ContainerNode root)
        {
            SkinnedMeshRenderer skinnedMeshRenderer = @object.GetComponent<SkinnedMeshRenderer>();
            bool have = skinnedMeshRenderer != null;
            writer.Write(have);
            if (have)
            {
                // One Guid per bone slot, so the array length equals bones.Length. A null bone, or
                // one without ObjectData, becomes Guid.Empty, which keeps later bones at their
                // original indices.
                var guids = skinnedMeshRenderer.bones.Select(o => (o != null && o.GetComponent<ObjectData>() != null) ? o.GetComponent<ObjectData>().Guid : Guid.Empty).ToArray();
                writer.Write(guids);
                // Quality is stored as its integer enum value.
                writer.Write((int)skinnedMeshRenderer.quality);
                writer.Write(skinnedMeshRenderer.skinnedMotionVectors);
                writer.Write(skinnedMeshRenderer.updateWhenOffscreen);
                SaveMesh(skinnedMeshRenderer.sharedMesh, writer, root);
                SaveMaterials(skinnedMeshRenderer.sharedMaterials, writer, root);
            }
        }

        private void SaveMesh(Mesh mesh, ES2Writer writer, ContainerNode root)
        {
            // The mesh counts as present only if it is also registered as a resource. A mesh made
            // at runtime and never registered is saved as absent.
            bool have = mesh != null && root.FindResource(mesh, false) != null;
            writer.Write(have);
            if (have)
            {
                MeshResource meshResource = root.FindResource(mesh, false);
                writer.Write(meshResource.Guid);
            }
        }
        /// <summary>
        /// Writes false for a null array. Otherwise it writes one Guid per material slot.
        /// </summary>
        private void SaveMaterials(Material[] materials, ES2Writer writer, ContainerNode root)
        {
            bool have = materials != null;
            writer.Write(have);
            if (!have) return;
            // Slot positions are kept: for [registered A, null, unregistered B] the output is [A's
            // Guid, Guid.Empty, Guid.Empty].
            var guids = materials.Select(o => o == null ? Guid.Empty : root.FindResource(o, false) == null ? Guid.Empty : root.FindResource(o, false).Guid).ToArray();
            writer.Write(guids);
        }
        /// <summary>
        /// Used once for each collider type, so every object gets one entry per type. The count is
        /// written before the array so a reader can size it.
        /// </summary>
        private void SaveCollider<T>(GameObject @object, ES2Writer writer) where T : Collider
        {
            var colliders = @object.GetComponents<T>();
            // GetComponents returns an empty array when there are no matches, so the length test
            // is what turns that case into false.
            bool have = colliders != null && colliders.Length != 0;
            writer.Write(have);
            if (have)
            {
                writer.Write(colliders.Length);
                writer.Write(colliders);
            }
        }
        private void SaveLight(GameObject @object, ES2Writer writer)
        {
            Light light = @object.GetComponent<Light>();
            bool have = light != null;
            writer.Write(have);
            if (have)
            {
                writer.Write(light);
            }
        }
        /// <summary>
        /// Per object: the entry count, then for each entry its name, field count, and for each
        /// field its type name, field name and value.
        /// </summary>
        private void SaveCustomData(GameObject @object, ES2Writer writer, ContainerNode root)
        {
            ObservableList<CustomData> customDataList = @object.GetComponent<ObjectData>().CustomDataList;
            writer.Write(customDataList.Count);
            foreach (var customData in customDataList)
            {
                writer.Write(customData.Name);
                writer.Write(customData.Fields.Count);
                for (int i = 0; i < customData.Fields.Count; i++)
                {
                    // The field type is written as a string, so the file stores the type's name
                    // rather than its numeric enum value.
                    writer.Write(customData.Fields[i].Type.ToString());
                    writer.Write(customData.Fields[i].Name);
                    SaveUntypedValue(writer, customData.Fields[i].Type.ToString(), customData.Fields[i].Value);
                }
                // The template Guid is Guid.Empty when there is no template or it is not
                // registered in the tree.
                Guid guid = customData.Template != null && root.FindResource(customData.Template, false) != null ? root.FindResource(customData.Template, false).Guid : Guid.Empty;
                // Written as a byte array. SaveAnimationItem writes its template Guid as a Guid
                // instead, so the two are read back differently.
                writer.Write<byte>(guid.ToByteArray());
            }
        }
        /// <summary>
        /// Uses the same entry layout as SaveCustomData, but takes its list from the scene instead
        /// of an object.
        /// </summary>
        private void SaveSceneCustomData(SceneResource resource, ES2Writer writer, ContainerNode root)
        {
            writer.Write(resource.SceneData.CustomDataList.Count);
            foreach (var customData in resource.SceneData.CustomDataList)
            {
                writer.Write(customData.Name);
                writer.Write(customData.Fields.Count);
                for (int i = 0; i < customData.Fields.Count; i++)
                {
                    writer.Write(customData.Fields[i].Type.ToString());
                    writer.Write(customData.Fields[i].Name);
                    SaveUntypedValue(writer, customData.Fields[i].Type.ToString(), customData.Fields[i].Value);
                }
                Guid guid = customData.Template != null && root.FindResource(customData.Template, false) != null ? root.FindResource(customData.Template, false).Guid : Guid.Empty;
                writer.Write<byte>(guid.ToByteArray());
            }
        }
        /// <summary>
        /// Written in order: a timeline format string, the step count, then each step's name, image
        /// reference, recorded transforms, groups and custom data.
        /// </summary>
        private void SaveTimelines(ObservableList<AnimationStepData> animationStepDatas, ES2Writer writer, ContainerNode root)
        {
            writer.Write($"1.0");
            writer.Write(animationStepDatas.Count);
            animationStepDatas.ForEach(stepData =>
            {
                writer.Write(stepData.Name);
                // ImageReferenced is stored through ToString, so it is read back as text.
                writer.Write(stepData.ImageReferenced.ToString());
                #region Write RecordDic
                // For each record: its key, then local position, rotation, scale and active state.
                writer.Write(stepData.RecordDic.Count);
                foreach (var record in stepData.RecordDic)
                {
                    writer.Write(record.Key);
                    writer.Write(record.Value.localPosition);
                    writer.Write(record.Value.localRotation);
                    writer.Write(record.Value.localScale);
                    writer.Write(record.Value.active);
                }
                #endregion
                #region Write Groups
                // For each group: its name, its animation count, and then each item written by
                // SaveAnimationItem.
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
                #endregion
                #region CustomData
                // Step custom data uses the same layout as the per-object entries, including the
                // template Guid written as bytes.
                writer.Write(stepData.CustomDatas.Count);
                foreach (var customData in stepData.CustomDatas)
                {
                    writer.Write(customData.Name);
                    writer.Write(customData.Fields.Count);
                    for (int i = 0; i < customData.Fields.Count; i++)
                    {
                        writer.Write(customData.Fields[i].Type.ToString());
                        writer.Write(customData.Fields[i].Name);
                        SaveUntypedValue(writer, customData.Fields[i].Type.ToString(), customData.Fields[i].Value);
                    }
                    Guid guid = customData.Template != null && root.FindResource(customData.Template, false) != null ? root.FindResource(customData.Template, false).Guid : Guid.Empty;
                    writer.Write<byte>(guid.ToByteArray());
                }
                #endregion
            });
        }
        /// <summary>
        /// Each item begins with an integer AnimationItemType tag that tells the reader which field
        /// layout follows. The layouts differ in field order: Active writes its flag before the
        /// name, while Tween and Model write the name right after the target Guid. An item that
        /// matches none of the four types writes no bytes at all, even though its group's count
        /// already included it.
        /// </summary>
        private void SaveAnimationItem(AnimationItemData animationItem, ES2Writer writer, ContainerNode root)
        {
            if (animationItem is TweenAnimationItemData)
            {
                writer.Write((int)AnimationItemType.Transform);
                TweenAnimationItemData itemData = animationItem as TweenAnimationItemData;
                // A null target is written as default(Guid). A non-null target is assumed to carry
                // ObjectData.
                Guid guid = itemData.Target == null ? default(Guid) : itemData.Target.GetComponent<ObjectData>().Guid;
                writer.Write(guid);
                writer.Write(itemData.Name);
                writer.Write(itemData.PositionActive);
                writer.Write(itemData.RotationActive);
                writer.Write(itemData.ScaleActive);
                // TransformType goes through writer.Write unchanged, while TransformationType
                // further down is cast to int first.
                writer.Write(itemData.TransformType);
                writer.Write(itemData.Duration);
                writer.Write(itemData.TargetPosition);
                writer.Write(itemData.TargetRotation);
                writer.Write(itemData.TargetScale);
                writer.Write((int)itemData.TransformationType);
            }
            else if (animationItem is ActiveAnimationItemData)
            {
                writer.Write((int)AnimationItemType.Active);
                ActiveAnimationItemData itemData = animationItem as ActiveAnimationItemData;
                Guid guid = itemData.Target == null ? default(Guid) : itemData.Target.GetComponent<ObjectData>().Guid;
                writer.Write(guid);
                writer.Write(itemData.Active);
                writer.Write(itemData.Name);
            }
            else if (animationItem is ModelAnimationItemData)
            {
                writer.Write((int)AnimationItemType.Model);
                ModelAnimationItemData itemData = animationItem as ModelAnimationItemData;
                Guid guid = itemData.Target == null ? default(Guid) : itemData.Target.GetComponent<ObjectData>().Guid;
                writer.Write(guid);
                writer.Write(itemData.Name);
                writer.Write(itemData.TotalTime);
                writer.Write(itemData.DelayTime);
                writer.Write(itemData.StartTime);
                writer.Write(itemData.Speed);
                writer.Write(itemData.DurationTime);
            }
            else if (animationItem is CustomAnimationItemData)
            {
                writer.Write((int)AnimationItemType.Custom);
                // A custom item has no target Guid. Its payload is the custom data entry itself,
                // in the same layout as the other custom data.
                var customData = (animationItem as CustomAnimationItemData).AnimationCustomData;
                writer.Write(customData.Name);
                writer.Write(customData.Fields.Count);
                foreach (var field in customData.Fields)
                {
                    writer.Write(field.Type.ToString());
                    writer.Write(field.Name);
                    SaveUntypedValue(writer, field.Type.ToString(), field.Value);
                }
                Guid guid = customData.Template != null && root.FindResource(customData.Template, false) != null ? root.FindResource(customData.Template, false).Guid : Guid.Empty;
                writer.Write(guid);
            }
        }
        /// <summary>
        /// Writes a presence flag for the Animation component, then a second flag telling whether
        /// its clip is registered in the tree, then the clip's Guid if it is.
        /// </summary>
        private void SaveBundleAnimation(GameObject @object, ES2Writer writer, ContainerNode root)
        {
            Animation animation = @object.GetComponent<Animation>();
            bool have = animation != null;
            writer.Write(have);
            if (!have) return;

            var resource = root.FindResource(animation.clip, false);
            bool have2 = resource != null;
            writer.Write(have2);
            // Checking resource for null a second time has no effect, because have2 already
            // requires it.
            if (have2 && resource != null)
            {
                writer.Write(resource.Guid);
            }
        }

        #endregion

        /// <summary>
        /// Selects scene resources whose URI scheme is file, the only kind of URI whose path Save
        /// can open directly.
        /// </summary>
        public static Predicate<IResourceNode> Match = (resource) =>
        {
            return resource is SceneResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";
        };
    }
}
