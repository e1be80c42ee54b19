/*
 * Plays a timeline of keyframe groups from TimelinesManager as a chain. The groups run one after
 * another, while all animations inside a group start together, and a group counts as finished when
 * its last animation reports back. Each animation is handed to a preview singleton chosen by its
 * description type, and that singleton calls back on completion; unknown types complete at once.
 * isOnPreview is true from the start of a timeline preview until its final callback.
 * ApplyAnimationGroupData instead jumps straight to a group's end state: it restores the
 * timeline's cached start values, then applies every group up to and including the chosen one.
 */
#region

using System;
using System.Collections;
using UnityEngine;

#endregion

namespace SceneStudio
{
    /// <summary>
    ///     预览管理器
    ///     保存播放块、解析数据、运行动画入口控制器
    /// </summary>
    public class PreviewManager : Singleton<PreviewManager>
    {
        /// <summary>
        ///     是否实时预览
        /// </summary>
        public bool isOnPreview;

        /// <summary>
        ///     重置时间轴对象（根据缓存属性组）
        /// </summary>
        /// <param name="stepData"></param>
        public void ResetTimeline(TimelineItemDescription stepData)
        {
            // Only timelines registered with TimelinesManager are reset; for any other description
            // nothing is restored.
            if (Singleton<TimelinesManager>.Instance.Timelines.Contains(stepData))
                stepData.Recorder.Apply();
        }

        /// <summary>
        ///     应用动画组所有数据属性值
        /// </summary>
        /// <param name="groupData"></param>
        public void ApplyAnimationGroupData(KeyframeItemDescription groupData)
        {
            var chapterIndex = -1;
            var groupIndex = -1;

            // Finds the timeline that owns the group, and the first match wins if a group appears
            // in more than one timeline.
            for (var n = 0; n < Singleton<TimelinesManager>.Instance.Timelines.Count; n++)
            {
                if (Singleton<TimelinesManager>.Instance.Timelines[n].Groups.Contains(groupData))
                {
                    chapterIndex = n;
                    groupIndex = Singleton<TimelinesManager>.Instance.Timelines[n].Groups.IndexOf(groupData);
                    break;
                }
            }

            // A group not found in any timeline leaves the scene untouched.
            if (chapterIndex < 0 || groupIndex < 0)
                return;

            // 应用Timeline初始数据
            Singleton<TimelinesManager>.Instance.Timelines[chapterIndex].Recorder.Apply();

            // 执行Timeline的进度0 - 选中的组
            for (var m = 0; m <= groupIndex; m++)
                Singleton<TimelinesManager>.Instance.Timelines[chapterIndex].Groups[m].Animations.ForEach(o => o.Apply());
        }

        /// <summary>
        ///     预览对应的playbook块
        ///     index是playbook块索引
        /// </summary>
        /// <param name="index"></param>
        public void PreviewSceneStepData(int index)
        {
            PreviewSceneStepData(index, null);
        }


        /// <summary>
        ///     预览对应的playbook块索引
        ///     index是playbook块索引
        ///     callback是播放结束的回调函数。
        /// </summary>
        /// <param name="index"></param>
        /// <param name="callback"></param>
        public void PreviewSceneStepData(int index, Action callback)
        {
            var stepData = Singleton<TimelinesManager>.Instance.Timelines[index];
            PreviewSceneStepData(stepData, callback);
        }

        /// <summary>
        ///     预览对应的playbook块对象
        /// </summary>
        /// <param name="stepData"></param>
        /// <param name="callback"></param>
        public void PreviewSceneStepData(TimelineItemDescription stepData, Action callback)
        {
            // Raised before the reset so the flag covers the whole run, including the
            // empty-timeline case below.
            isOnPreview = true;
            ResetTimeline(stepData);
            // An empty timeline is still reset, and its callback runs at once.
            if (stepData.Groups.Count <= 0)
            {
                if (callback != null) callback();
                isOnPreview = false;

                return;
            }

            // nextCallback is declared as null first so the lambda can refer to itself and pass
            // itself on as the completion of the next group. With 3 groups it runs three times:
            // the first two calls start groups 1 and 2, and the third fires the outer callback and
            // clears isOnPreview.
            var currentGroup = 0;
            Action nextCallback = null;
            nextCallback = () =>
            {
                currentGroup++;
                if (currentGroup < stepData.Groups.Count)
                {
                    PreviewAnimationGroupData(stepData.Groups[currentGroup], nextCallback);
                }
                else
                {
                    if (callback != null) callback();
                    isOnPreview = false;
                }
            };

            // Starts group 0; later groups start only from nextCallback.
            PreviewAnimationGroupData(stepData.Groups[currentGroup], nextCallback);
        }

        /// <summary>
        ///     播放指定动画组数据
        /// </summary>
        /// <param name="groupData"></param>
        /// <param name="callback"></param>
        public void PreviewAnimationGroupData(KeyframeItemDescription groupData, Action callback)
        {
            // An empty group completes immediately so the chain can move on.
            if (groupData.Animations.Count <= 0)
            {
                if (callback != null) callback();
                return;
            }

            // Counts down once per finished animation, e.g. 3 animations call back after the third
            // completion. This still holds when an animation calls back synchronously during the
            // ForEach.
            var runningAnimation = groupData.Animations.Count;
            groupData.Animations.ForEach(o => {
                PreviewAnimationData(o, () => {
                    runningAnimation--;
                    if (runningAnimation <= 0)
                    {
                        if (callback != null) callback();
                    }
                });
            });
        }

        /// <summary>
        ///     播放指定动画组中“单动画”属性数据
        /// </summary>
        /// <param name="animationData"></param>
        /// <param name="callback"></param>
        public void PreviewAnimationData(AnimationItemDescription animationData, Action callback)
        {
            // Dispatches by runtime type. Any other description type calls back at once so the
            // group count is not stalled.
            if (animationData is TransformTweenAnimationDescription)
                Singleton<TransformTweenAnimationPreview>.Instance.PreviewTransformTweenAnimation(animationData, callback);
            else if (animationData is ToggleActiveAnimationDescription)
                Singleton<ToggleActiveAnimationPreview>.Instance.PreviewToggleActiveAnimation(animationData as ToggleActiveAnimationDescription, callback);
            else if (animationData is PlayBundleAnimationDescription)
                Singleton<PlayBundleAnimationPreview>.Instance.PreviewPlayBundleAnimation(animationData as PlayBundleAnimationDescription, callback);
            else if (callback != null) callback();
        }

        /// <summary>
        ///     开启协程，等待1帧
        /// </summary>
        /// <param name="callback"></param>
        public void StartWait(Action callback)
        {
            // Runs a coroutine, so this component must be active; the callback runs on the next
            // frame.
            StartCoroutine(Wait(callback));
        }

        /// <summary>
        ///     等待1帧
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        private IEnumerator Wait(Action callback)
        {
            yield return null;
            if (callback != null) callback();
        }
    }
}
