/*
 * Writes the timelines held by the TimelinesManager singleton to a UTF-8 JSON file and rebuilds
 * them from one. Save leaves out recorders and targeted animations whose object, or any ancestor
 * of it, carries DestroyedMark. It then splits each group's mixed animation list into six typed
 * lists and tags each entry with a running index for its group. Load reads the version field first
 * and accepts only "1.1". It walks indices from zero to put the typed entries back in their saved
 * order, resolving target IDs through the SceneObjectsManager singleton. A completed load replaces
 * the manager's whole Timelines collection at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UIWidgets;

namespace SceneStudio
{
    /// <summary>
   /// 时间轴序列化
   /// </summary>
    public class PersistentTimelines
    {
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="filePath"></param>
        public static void Save(string filePath)
        {
            // A null or empty path writes nothing and reports nothing to the caller.
            if (string.IsNullOrEmpty(filePath))
                return;

            Save_1(filePath);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="filePath"></param>
        public static void Load(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            // The file is read through the ReadByte singleton and decoded as UTF-8, the same
            // encoding Save_1 writes with.
            var bytes = Singleton<ReadByte>.Instance.GetBytes(filePath);
            string serialized = Encoding.UTF8.GetString(bytes);
            // VersionData has only the version field, so this parse reads just that key and
            // ignores the rest of the document before a loader is chosen.
            var version = JsonUtility.FromJson<VersionData>(serialized).version;
            // Only "1.1" is handled; any other version, including the empty string when the key is
            // absent, leaves the current timelines untouched and raises no error.
            if (version == "1.1")
            {
                Load_1(serialized);
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="filePath"></param>
        private static void Save_1(string filePath)
        {
            // 时间轴集合
            var timelinesData = new TimelinesData_1();
            // This value must match the check in Load, or the saved file will not be reloaded.
            timelinesData.version = "1.1";

            Debug.Log(Singleton<TimelinesManager>.Instance.Timelines.Count);
            // Steps are appended in the manager's list order, and Load_1 keeps that order when it
            // rebuilds the list.
            Singleton<TimelinesManager>.Instance.Timelines.ForEach(item =>
            {
                // 场景集合
                var stepData = new TimelineData_1();
                stepData.name = item.Name;
                stepData.path = item.ImagePath;

                // 记录者不包括被删除的
                var recorders = item.Recorder.Recorders.Where(recoder =>
                {
                    // 包含了被删除的父物体
                    if (recoder.Transform.GetComponentsInParent<DestroyedMark>(true) != null && recoder.Transform.GetComponentsInParent<DestroyedMark>(true).Length != 0)
                    {
                        // GetComponentsInParent with true searches the recorder's own transform
                        // and every ancestor, active or not, so a recorder is dropped when it or
                        // any parent has been marked destroyed.
                        return false;
                    }

                    return true;
                });

                Debug.Log(recorders.Count());

                // Each kept recorder becomes one RecorderData_1 keyed by its ObjectData ID.
                // parent_id falls back to an empty string when there is no parent or the parent
                // has no ObjectData, and Load_1 never reads it back.
                stepData.transforms =
                    recorders.Select
                    (recorder =>
                    new RecorderData_1
                    {
                        id = recorder.Transform.GetComponent<ObjectData>().ID,
                        parent_id = recorder.Transform.parent == null || recorder.Transform.parent.GetComponent<ObjectData>() == null ? "" : recorder.Transform.parent.GetComponent<ObjectData>().ID,
                        local_position_x = recorder.LocalPosition.x,
                        local_position_y = recorder.LocalPosition.y,
                        local_position_z = recorder.LocalPosition.z,
                        local_rotation_x = recorder.LocalRotation.x,
                        local_rotation_y = recorder.LocalRotation.y,
                        local_rotation_z = recorder.LocalRotation.z,
                        local_rotation_w = recorder.LocalRotation.w,
                        local_scale_x = recorder.LocalScale.x,
                        local_scale_y = recorder.LocalScale.y,
                        local_scale_z = recorder.LocalScale.z,
                        active = recorder.Active,
                    }
                ).ToList();

                // Each group becomes one FrameData_1, so the saved groups list has one entry per
                // group, in the same order.
                stepData.groups =
                    item.Groups
                    .Select(group =>
                    {
                        // The counter restarts at zero for every group and is shared by all six
                        // typed lists, so indices within one frame run 0, 1, 2 and so on across
                        // types, in the group's animation order.
                        int index = 0;

                        // 事件根容器
                        var frameData = new FrameData_1();

                        // 处理分组
                        group.Animations.Where(animation =>
                        {
                            // Tween, toggle and bundle animations are kept when they have no
                            // target and dropped when the target or any of its ancestors carries
                            // DestroyedMark.
                            if (animation is TransformTweenAnimationDescription)
                            {
                                var description = animation as TransformTweenAnimationDescription;
                                // An animation with no target is still saved, with an empty target
                                // ID.
                                if (description.Target == null)
                                {
                                    return true;
                                }

                                if ( description.Target.GetComponent<DestroyedMark>() != null)
                                {
                                    return false;
                                }

                                // 包含了被删除的父物体
                                if (description.Target.GetComponentsInParent<DestroyedMark>(true) != null && description.Target.GetComponentsInParent<DestroyedMark>(true).Length != 0)
                                {
                                    return false;
                                }

                                return true;
                            }

                            if (animation is ToggleActiveAnimationDescription)
                            {
                                var description = animation as ToggleActiveAnimationDescription;
                                if (description.Target == null)
                                {
                                    return true;
                                }

                                if (description.Target.GetComponent<DestroyedMark>() != null)
                                {
                                    return false;
                                }

                                // 包含了被删除的父物体
                                if (description.Target.GetComponentsInParent<DestroyedMark>(true) != null && description.Target.GetComponentsInParent<DestroyedMark>(true).Length != 0)
                                {
                                    return false;
                                }

                                return true;
                            }

                            if (animation is PlayBundleAnimationDescription)
                            {
                                var description = animation as PlayBundleAnimationDescription;
                                if (description.Target == null)
                                {
                                    return true;
                                }

                                if (description.Target.GetComponent<DestroyedMark>() != null)
                                {
                                    return false;
                                }

                                // 包含了被删除的父物体
                                if (description.Target.GetComponentsInParent<DestroyedMark>(true) != null && description.Target.GetComponentsInParent<DestroyedMark>(true).Length != 0)
                                {
                                    return false;
                                }

                                return true;
                            }


                            // Audio, video and context animations are checked against no scene
                            // target, so they are always kept.
                            if (animation is PlayAudioAnimationDescription || animation is PlayVideoAnimationDescription || animation is PlayContextAnimationDescription)
                            {
                                return true;
                            }

                            // An animation of any other type is left out of the file.
                            return false;
                        }).ForEach(animation =>
                        {
                            // 将事件全部转换为保存数据格式
                            if (animation is TransformTweenAnimationDescription)
                            {
                                var description = animation as TransformTweenAnimationDescription;
                                var transformTweenAnimationData = new TransformTweenAnimationData_1();
                                // index++ hands out the current value and then advances, so only
                                // animations that passed the filter take an index; a filtered-out
                                // animation leaves no gap in the numbering.
                                transformTweenAnimationData.index = index++;
                                transformTweenAnimationData.duration = description.Duration;
                                transformTweenAnimationData.position_x = description.TargetPosition.x;
                                transformTweenAnimationData.position_y = description.TargetPosition.y;
                                transformTweenAnimationData.position_z = description.TargetPosition.z;
                                transformTweenAnimationData.rotation_x = description.TargetRotation.x;
                                transformTweenAnimationData.rotation_y = description.TargetRotation.y;
                                transformTweenAnimationData.rotation_z = description.TargetRotation.z;
                                transformTweenAnimationData.scale_x = description.TargetScale.x;
                                transformTweenAnimationData.scale_y = description.TargetScale.y;
                                transformTweenAnimationData.scale_z = description.TargetScale.z;
                                // An empty target_id marks a tween with no target, and Load_1
                                // skips the target lookup for it.
                                transformTweenAnimationData.target_id = "";
                                // The ease enum is stored as its integer value and cast back in
                                // Load_1, so reordering the enum changes what existing files mean.
                                transformTweenAnimationData.type = (int)description.TransformType;
                                if (description.Target != null)
                                {
                                    transformTweenAnimationData.target_id = description.Target.GetComponent<ObjectData>().ID; ;
                                }
                                frameData.transform_tween_animation_data_list.Add(transformTweenAnimationData);
                                return;
                            }

                            if (animation is ToggleActiveAnimationDescription)
                            {
                                var description = animation as ToggleActiveAnimationDescription;
                                var toggleActiveAnimationData = new ToggleActiveAnimationData_1();
                                toggleActiveAnimationData.index = index++;
                                toggleActiveAnimationData.target = "";
                                if (description.Target != null)
                                {
                                    toggleActiveAnimationData.target = description.Target.GetComponent<ObjectData>().ID;
                                }
                                toggleActiveAnimationData.active = description.Active;
                                frameData.toggle_active_animation_data_list.Add(toggleActiveAnimationData);
                                return;
                            }

                            if (animation is PlayAudioAnimationDescription)
                            {
                                var description = animation as PlayAudioAnimationDescription;
                                var audioAnimationData = new PlayAudioAnimationData_1();
                                audioAnimationData.index = index++;
                                audioAnimationData.path = description.Path;
                                audioAnimationData.loop = description.Loop;
                                audioAnimationData.duration = description.Duration;
                                frameData.play_audio_animation_data_list.Add(audioAnimationData);
                                return;
                            }

                            if (animation is PlayVideoAnimationDescription)
                            {
                                var description = animation as PlayVideoAnimationDescription;
                                var videoAnimationData = new PlayVideoAnimationData_1();
                                videoAnimationData.index = index++;
                                videoAnimationData.path = description.Path;
                                videoAnimationData.loop = description.Loop;
                                videoAnimationData.duration = description.Duration;
                                frameData.play_video_animation_data_list.Add(videoAnimationData);
                                return;
                            }

                            if (animation is PlayContextAnimationDescription)
                            {
                                var description = animation as PlayContextAnimationDescription;
                                var contextAnimationData = new PlayContextAnimationData_1();
                                contextAnimationData.index = index++;
                                contextAnimationData.text = description.Text;
                                contextAnimationData.duration = description.Duration;
                                frameData.play_context_animation_data_list.Add(contextAnimationData);
                                return;
                            }

                            if (animation is PlayBundleAnimationDescription)
                            {
                                var description = animation as PlayBundleAnimationDescription;
                                var playBundleAnimationData = new PlayBundleAnimationData_1();
                                playBundleAnimationData.index = index++;
                                playBundleAnimationData.target = "";
                                if (description.Target != null)
                                {
                                    // Unlike the other targeted types, a bundle target is itself
                                    // an ObjectData, so its ID is read directly.
                                    playBundleAnimationData.target = description.Target.ID;
                                }
                                playBundleAnimationData.totalTime = description.TotalTime;
                                playBundleAnimationData.delayTime = description.DelayTime;
                                playBundleAnimationData.startTime = description.StartTime;
                                playBundleAnimationData.speed = description.Speed;
                                playBundleAnimationData.durationTime = description.DurationTime;
                                frameData.play_bundle_animation_data_list.Add(playBundleAnimationData);
                                return;
                            }
                        });

                        return frameData;
                    }
                    ).ToList();

                timelinesData.steps.Add(stepData);
            });

            // The whole structure is serialized by JsonUtility and written as UTF-8 bytes,
            // replacing any existing file at the path.
            File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(JsonUtility.ToJson(timelinesData)));
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="serialized"></param>
        private static void Load_1(string serialized)
        {
            // The JSON is parsed a second time, now into the full 1.1 structure; Load has already
            // checked the version.
            var data = JsonUtility.FromJson<TimelinesData_1>(serialized);
            // Timelines are built in a new list, so the manager's current list is replaced only
            // after every step has been rebuilt.
            var timelines = new ObservableList<TimelineItemDescription>();
            data.steps.ForEach(step =>
            {
                var stepItem = new TimelineItemDescription();
                stepItem.Name = step.name;
                stepItem.ImagePath = step.path;
                // These recorders come from the new description, not from the file. Each is
                // matched to saved transform data by its ObjectData ID.
                stepItem.Recorder.Recorders.ToList().ForEach(recorder =>
                {
                    var id = recorder.Transform.GetComponent<ObjectData>().ID;
                    var recorderData = step.transforms.FirstOrDefault(o => o.id == id);
                    // A recorder with no saved entry keeps whatever values the new description
                    // gave it. Saved entries whose object has no recorder here are ignored.
                    if (recorderData != null)
                    {
                        recorder.LocalPosition = new Vector3(recorderData.local_position_x, recorderData.local_position_y, recorderData.local_position_z);
                        recorder.LocalRotation = new Quaternion(recorderData.local_rotation_x, recorderData.local_rotation_y, recorderData.local_rotation_z, recorderData.local_rotation_w);
                        recorder.LocalScale = new Vector3(recorderData.local_scale_x, recorderData.local_scale_y, recorderData.local_scale_z);
                        recorder.Active = recorderData.active;
                    }
                });
                // Each saved frame becomes one KeyframeItemDescription, added to the step in file
                // order.
                step.groups.ForEach(group =>
                {
                    // 如果并发的数据 index 应该根据数量情况分配
                        KeyframeItemDescription keyframeItemDescription = new KeyframeItemDescription();

                    // The total number of entries across the six lists bounds the index scan,
                    // matching the 0 to n-1 indices that Save_1 assigns.
                    var count = 0;
                    count += group.transform_tween_animation_data_list.Count;
                    count += group.toggle_active_animation_data_list.Count;
                    count += group.play_audio_animation_data_list.Count;
                    count += group.play_video_animation_data_list.Count;
                    count += group.play_context_animation_data_list.Count;
                    count += group.play_bundle_animation_data_list.Count;

                    // For each index the lists are searched in a fixed order, the first match is
                    // added, and continue moves on to the next index. Example: a frame with tween
                    // index 0, audio index 1 and tween index 2 gives count 3 and rebuilds tween,
                    // audio, tween. An index that no entry carries adds nothing, an entry whose
                    // index is count or more is never reached, and when two lists share an index
                    // only the entry from the earlier list is used.
                    for (int i =0;i<count;i++)
                    {
                        // transform_tween_animation_data
                        {
                            var transformTweenAnimationData = group.transform_tween_animation_data_list.FirstOrDefault(o => o.index == i);//类型
                            if (transformTweenAnimationData != null)
                            {
                                var animation = new TransformTweenAnimationDescription
                                {
                                    Duration = transformTweenAnimationData.duration,
                                    TargetPosition = new Vector3(transformTweenAnimationData.position_x, transformTweenAnimationData.position_y, transformTweenAnimationData.position_z),
                                    TargetRotation = new Vector3(transformTweenAnimationData.rotation_x, transformTweenAnimationData.rotation_y, transformTweenAnimationData.rotation_z),
                                    TargetScale = new Vector3(transformTweenAnimationData.scale_x, transformTweenAnimationData.scale_y, transformTweenAnimationData.scale_z),
                                    TransformType = (TransformTweenAnimationDescription.Ease)transformTweenAnimationData.type
                                };
                                // Targets are resolved by ID among the SceneObjectsManager
                                // objects, skipping null entries. If no object matches, the
                                // animation is still added but has no target.
                                if (!string.IsNullOrEmpty(transformTweenAnimationData.target_id))
                                {
                                    var target = Singleton<SceneObjectsManager>.Instance.Objects.FirstOrDefault(o => o != null && o.ID == transformTweenAnimationData.target_id);
                                    if (target != null)
                                    {
                                        animation.Target = target.transform;
                                    }
                                }
                                keyframeItemDescription.Animations.Add(animation);
                                continue;
                            }
                        }

                        // toggle_active_animation_data
                        {
                            var toggleActiveAnimationData = group.toggle_active_animation_data_list.FirstOrDefault(o => o.index == i);
                            if (toggleActiveAnimationData != null)
                            {
                                var animation = new ToggleActiveAnimationDescription
                                {
                                    Active = toggleActiveAnimationData.active
                                };
                                if (!string.IsNullOrEmpty(toggleActiveAnimationData.target))
                                {
                                    var target = Singleton<SceneObjectsManager>.Instance.Objects.FirstOrDefault(o => o != null && o.ID == toggleActiveAnimationData.target);
                                    if (target != null)
                                    {
                                        animation.Target = target.transform;
                                    }
                                }
                                keyframeItemDescription.Animations.Add(animation);
                                continue;
                            }
                        }

                        // play_audio_animation_data
                        {
                            var audioAnimationData = group.play_audio_animation_data_list.FirstOrDefault(o => o.index == i);
                            if (audioAnimationData != null)
                            {
                                var animation = new PlayAudioAnimationDescription
                                {
                                    Path = audioAnimationData.path,
                                    Loop = audioAnimationData.loop,
                                    Duration = audioAnimationData.duration
                                };
                                keyframeItemDescription.Animations.Add(animation);
                                continue;
                            }
                        }

                        // play_video_animation_data
                        {
                            var videoAnimationData = group.play_video_animation_data_list.FirstOrDefault(o => o.index == i);
                            if (videoAnimationData != null)
                            {
                                var animation = new PlayVideoAnimationDescription
                                {
                                    Path = videoAnimationData.path,
                                    Loop = videoAnimationData.loop,
                                    Duration = videoAnimationData.duration
                                };
                                keyframeItemDescription.Animations.Add(animation);
                                continue;
                            }
                        }

                        // play_context_animation_data
                        {
                            var contextAnimationData = group.play_context_animation_data_list.FirstOrDefault(o => o.index == i);
                            if (contextAnimationData != null)
                            {
                                var animation = new PlayContextAnimationDescription
                                {
                                    Text = contextAnimationData.text,
                                    Duration = contextAnimationData.duration
                                };
                                keyframeItemDescription.Animations.Add(animation);
                                continue;
                            }
                        }

                        // play_model_animation_data
                        {
                            var playModelAnimationData = group.play_bundle_animation_data_list.FirstOrDefault(o => o.index == i);
                            if (playModelAnimationData != null)
                            {
                                var animation = new PlayBundleAnimationDescription
                                {
                                    TotalTime = playModelAnimationData.totalTime,
                                    DelayTime = playModelAnimationData.delayTime,
                                    StartTime = playModelAnimationData.startTime,
                                    Speed = playModelAnimationData.speed,
                                    DurationTime = playModelAnimationData.durationTime,
                                };
                                if (!string.IsNullOrEmpty(playModelAnimationData.target))
                                {
                                    var target = Singleton<SceneObjectsManager>.Instance.Objects.FirstOrDefault(o => o != null && o.ID == playModelAnimationData.target);
                                    if (target != null)
                                    {
                                        // The bundle target is the object's ObjectData component
                                        // rather than its transform, matching how Save_1 reads
                                        // Target.ID.
                                        animation.Target = target.GetComponent<ObjectData>();
                                    }
                                }
                                keyframeItemDescription.Animations.Add(animation);
                                continue;
                            }
                        }
                    }

                    stepItem.Groups.Add(keyframeItemDescription);
                });

                timelines.Add(stepItem);
            });

            // Assigning the new list replaces every existing timeline at once.
            Singleton<TimelinesManager>.Instance.Timelines = timelines;
        }

        #region 1.0
        /// <summary>
        /// A minimal type used only to read the version field before the full format is known.
        /// </summary>
        [Serializable]
        private class VersionData
        {
            public string version = "";
        }

        #endregion

        #region 1.1

        /// <summary>
        /// The root of the 1.1 file format. Field names are the JSON keys, so renaming a field
        /// stops existing files from filling it.
        /// </summary>
        [Serializable]
        private class TimelinesData_1
        {
            public string version = "";
            /// <summary>
            /// Initialized so that Save_1 can append steps directly.
            /// </summary>
            public List<TimelineData_1> steps = new List<TimelineData_1>();
        }
        [Serializable]
        private class TimelineData_1
        {
            public string name;
            public string path;
            public List<RecorderData_1> transforms = new List<RecorderData_1>();
            public List<FrameData_1> groups = new List<FrameData_1>();
        }
        [Serializable]
        private class RecorderData_1
        {
            public string id;
            /// <summary>
            /// Written on save but not read by Load_1.
            /// </summary>
            public string parent_id;

            public float local_position_x;
            public float local_position_y;
            public float local_position_z;
            public float local_rotation_x;
            public float local_rotation_y;
            public float local_rotation_z;
            public float local_rotation_w;
            public float local_scale_x;
            public float local_scale_y;
            public float local_scale_z;
            public bool active;
        }
        [Serializable]
        private class FrameData_1
        {
            /// <summary>
            /// The group's mixed animation list is split into one list per type, and each entry's
            /// index records its position in the original group.
            /// </summary>
            public List<TransformTweenAnimationData_1> transform_tween_animation_data_list = new List<TransformTweenAnimationData_1>();
            public List<ToggleActiveAnimationData_1> toggle_active_animation_data_list = new List<ToggleActiveAnimationData_1>();
            public List<PlayAudioAnimationData_1> play_audio_animation_data_list = new List<PlayAudioAnimationData_1>();
            public List<PlayVideoAnimationData_1> play_video_animation_data_list = new List<PlayVideoAnimationData_1>();
            public List<PlayContextAnimationData_1> play_context_animation_data_list = new List<PlayContextAnimationData_1>();
            public List<PlayBundleAnimationData_1> play_bundle_animation_data_list = new List<PlayBundleAnimationData_1>();
        }
        [Serializable]
        private class TransformTweenAnimationData_1
        {
            /// <summary>
            /// The entry's position within its frame, counted across all six lists; Save_1 assigns
            /// it and Load_1 scans for it.
            /// </summary>
            public int index;
            public string target_id;
            public float position_x;
            public float position_y;
            public float position_z;
            public float rotation_x;
            public float rotation_y;
            public float rotation_z;
            public float scale_x;
            public float scale_y;
            public float scale_z;
            public float duration;
            /// <summary>
            /// The integer value of TransformTweenAnimationDescription.Ease.
            /// </summary>
            public int type;
        }
        [Serializable]
        private class ToggleActiveAnimationData_1
        {
            public int index;
            /// <summary>
            /// The target's ObjectData ID, or empty when the animation has no target.
            /// </summary>
            public string target;
            public bool active;
        }
        [Serializable]
        private class PlayAudioAnimationData_1
        {
            public int index;
            public string path;
            public float duration;
            public bool loop;
        }
        [Serializable]
        private class PlayVideoAnimationData_1
        {
            public int index;
            public string path;
            public float duration;
            public bool loop;

        }
        [Serializable]
        private class PlayContextAnimationData_1
        {
            public int index;
            public string text;
            public float duration;
        }

        [Serializable]
        private class PlayBundleAnimationData_1
        {
            public int index;
            /// <summary>
            /// The target's ObjectData ID, or empty when the bundle animation has no target.
            /// </summary>
            public string target;
            public float totalTime;
            public float delayTime;
            public float startTime;
            public float speed;
            public float durationTime;
        }

        #endregion
    }
}
