/*
 * Holds the scene's ordered list of animation steps, each made of groups of animation items, and
 * plays them either instantly or as a preview driven by completion callbacks. Before either kind
 * of playback, a group's items are put into a new list and passed through the registered prepare
 * actions in ascending priority. Each item then goes to the first custom handler in PreviewActions
 * whose predicate accepts it, or else to a built-in previewer chosen by its type. A preview chains
 * the groups of one step through callbacks, and the preview flag, current step and current group
 * it sets are what pause and stop later read.
 */
namespace BraraRo.IV.RuntimeData
{
    using System;
    using System.Collections.Generic;
    using BraraRo.IV.Common;

    public class TimelineData
    {
        public delegate void PreviewEvent(int index);

        public delegate void PreviewStateEvent(bool onPreview);

        private ObservableList<AnimationStepData> sceneTimelineData = new ObservableList<AnimationStepData>();

        private ScenePlayBundleAnimationPreview bundlePreviewer = new ScenePlayBundleAnimationPreview();

        private SceneToggleActiveAnimationPreview activePreviewer = new SceneToggleActiveAnimationPreview();

        private SceneTransformTweenAnimationPreview tweenPreviewer = new SceneTransformTweenAnimationPreview();

        /// <summary>
        /// Custom handlers are checked before the built-in previewers. The first key, in the
        /// dictionary's enumeration order, whose predicate returns true handles the item.
        /// </summary>
        private Dictionary<Func<AnimationItemData, bool>, IAnimationItemPreview> previewActions = new Dictionary<Func<AnimationItemData, bool>, IAnimationItemPreview>();

        /// <summary>
        /// Keyed by priority, so enumeration runs the actions from the lowest key up; registering
        /// at a key already in use replaces the earlier action.
        /// </summary>
        private SortedDictionary<int, AnimationGroupPrepareBase> prepareActions = new SortedDictionary<int, AnimationGroupPrepareBase>();

        private bool isOnPreview;

        /// <summary>
        /// Index into sceneTimelineData of the step being previewed; only the public
        /// PreviewSceneStepData overload sets it.
        /// </summary>
        private int currentStep;

        private int currentGroup;

        public event PreviewEvent groupChanged = (i) => { };

        public event PreviewStateEvent previewStateChanged = (i) => { };

        public Dictionary<Func<AnimationItemData, bool>, IAnimationItemPreview> PreviewActions
        {
            get
            {
                return previewActions;
            }
        }

        public ObservableList<AnimationStepData> SceneTimelineData
        {
            get
            {
                return sceneTimelineData;
            }
        }

        public bool IsOnPreview
        {
            get
            {
                return isOnPreview;
            }

            // The event fires before the field changes, so a handler that reads IsOnPreview still
            // sees the old value.
            private set
            {
                if (value != isOnPreview)
                {
                    previewStateChanged(value);
                }

                isOnPreview = value;
            }
        }

        public int CurrentGroup
        {
            get
            {
                return currentGroup;
            }

            // Raises groupChanged on every assignment, even one that leaves the value the same.
            private set
            {
                currentGroup = value;
                groupChanged(value);
            }
        }

        /// <summary>
        /// Built-in prepare order: model at 0, tween at 10, active at 20.
        /// </summary>
        public TimelineData()
        {
            RegisterPrepareAction(new ModelAnimationPrepareAction(0));
            RegisterPrepareAction(new TweenAnimationPrepareAction(10));
            RegisterPrepareAction(new ActiveAnimationPrepareAction(20));
        }

        /// <summary>
        /// Registering another action at 10, for example, replaces the built-in tween action and
        /// keeps the other two.
        /// </summary>
        public void RegisterPrepareAction(AnimationGroupPrepareBase prepareAction)
        {
            if (prepareActions.ContainsKey(prepareAction.Priority))
            {
                prepareActions[prepareAction.Priority] = prepareAction;
            }
            else
            {
                prepareActions.Add(prepareAction.Priority, prepareAction);
            }
        }

        /// <summary>
        /// A key that is not registered is ignored.
        /// </summary>
        public void UnRegisterPrepareAction(int priorityKey)
        {
            if (prepareActions.ContainsKey(priorityKey))
            {
                prepareActions.Remove(priorityKey);
            }
        }

        /// <summary>
        /// The prepare actions receive only this new list, so whatever they do to it leaves the
        /// group's own Animations list unchanged.
        /// </summary>
        public ObservableList<AnimationItemData> GetPreparedAnimations(AnimationGroupData groupData)
        {
            ObservableList<AnimationItemData> preparedGroup = new ObservableList<AnimationItemData>();

            preparedGroup.AddRange(groupData.Animations);
            prepareActions.ForEach(x =>
            {
                x.Value.Prepare(preparedGroup);
            });

            return preparedGroup;
        }

        public void ApplyTimeline(AnimationStepData stepData)
        {
            // Steps not in the timeline are ignored; for a step in the timeline, Apply is called
            // on each value in RecordDic.
            if (sceneTimelineData.Contains(stepData))
            {
                stepData.RecordDic.ForEach(x =>
                {
                    x.Value.Apply();
                });
            }
        }

        /// <summary>
        /// Applies a group at once, without completion callbacks. Each prepared item goes to the
        /// first matching custom handler, else to the tween, model or active previewer by type;
        /// items of any other type are skipped.
        /// </summary>
        public void ApplyAnimationGroup(AnimationGroupData groupData)
        {
            ObservableList<AnimationItemData> preparedAnimations = GetPreparedAnimations(groupData);
            for (int i = 0; i < preparedAnimations.Count; i++)
            {
                bool handled = false;
                for (int j = 0; j < previewActions.Count; j++)
                {
                    if (previewActions.Keys.ToObservableList(true)[j](preparedAnimations[i]))
                    {
                        previewActions[previewActions.Keys.ToObservableList(true)[j]].Apply(preparedAnimations[i]);
                        handled = true;
                        break;
                    }
                }

                if (handled)
                {
                    continue;
                }

                if (preparedAnimations[i] is TweenAnimationItemData)
                {
                    tweenPreviewer.Apply(preparedAnimations[i]);
                }
                else if (preparedAnimations[i] is ModelAnimationItemData)
                {
                    bundlePreviewer.Apply(preparedAnimations[i]);
                }
                else if (preparedAnimations[i] is ActiveAnimationItemData)
                {
                    activePreviewer.Apply(preparedAnimations[i]);
                }
            }
        }

        /// <summary>
        /// Finds the first step whose Groups contains the group, applies that step's records, then
        /// applies every group from the first through this one. For a group at index 2 that means
        /// groups 0, 1 and 2. A group that is in no step does nothing.
        /// </summary>
        public void ApplyAnimationGroupInTimeLine(AnimationGroupData groupData)
        {
            int stepIndex = -1, groupIndex = -1;
            for (int i = 0; i < sceneTimelineData.Count; i++)
            {
                if (sceneTimelineData[i].Groups.Contains(groupData))
                {
                    stepIndex = i;
                    groupIndex = sceneTimelineData[i].Groups.IndexOf(groupData);
                    break;
                }
            }

            if (stepIndex < 0 || groupIndex < 0)
            {
                return;
            }

            ApplyTimeline(sceneTimelineData[stepIndex]);
            for (int i = 0; i <= groupIndex; i++)
            {
                ApplyAnimationGroup(sceneTimelineData[stepIndex].Groups[i]);
            }
        }

        public void PreviewSceneStepData(int index, Action callback = null)
        {
            PreviewSceneStepData(index, 0, callback);
        }

        /// <summary>
        /// index must be a valid step index, because it is read before the try block of the private
        /// overload. A call made while a preview is running only logs a warning.
        /// </summary>
        public void PreviewSceneStepData(int index, int startGroup, Action callback = null)
        {
            if (IsOnPreview)
            {
                UnityEngine.Debug.LogWarning("Can not preview again when previewing");
                return;
            }
            AnimationStepData stepData = sceneTimelineData[index];
            currentStep = index;

            PreviewSceneStepData(stepData, callback, startGroup);
        }

        private void PreviewSceneStepData(AnimationStepData stepData, Action callback, int startGroup = 0)
        {
            try
            {
                // The flag is set first so that a second call made during this preview is refused.
                IsOnPreview = true;
                ApplyTimeline(stepData);

                if (stepData.Groups.Count <= 0)
                {
                    if (callback != null)
                    {
                        callback();
                    }

                    IsOnPreview = false;
                    return;
                }

                CurrentGroup = startGroup;
                // A start group at or past the group count ends the preview at once.
                if (CurrentGroup >= stepData.Groups.Count)
                {
                    IsOnPreview = false;
                    return;
                }

                // Groups before startGroup are applied instantly. Each call re-applies the step's
                // records and groups 0 through i, so with startGroup 2 the calls apply group 0,
                // then groups 0 and 1.
                for (int i = 0; i < CurrentGroup; i++)
                {
                    ApplyAnimationGroupInTimeLine(stepData.Groups[i]);
                }

                Action action = null;
                // Continuation run after each group finishes. With three groups and startGroup 0,
                // it moves CurrentGroup to 1, then to 2, and after the third group it calls the
                // caller's callback and clears the preview flag.
                action = () =>
                {
                    if (CurrentGroup < stepData.Groups.Count - 1)
                    {
                        CurrentGroup++;
                        PreviewAnimationGroupData(stepData.Groups[CurrentGroup], action);
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback();
                        }

                        IsOnPreview = false;
                    }
                };

                PreviewAnimationGroupData(stepData.Groups[CurrentGroup], action);
            }
            catch (Exception e)
            {
                // Any exception raised while this method runs is logged and ends the preview
                // without calling the callback.
                UnityEngine.Debug.LogError(e);
                IsOnPreview = false;
                return;
            }
        }

        private void PreviewAnimationGroupData(AnimationGroupData groupData, Action callback)
        {
            // An empty group completes immediately, so the step's chain keeps moving.
            if (groupData.Animations.Count <= 0)
            {
                if (callback != null)
                {
                    callback();
                }

                return;
            }

            ObservableList<AnimationItemData> preparedAnimations = GetPreparedAnimations(groupData);
            // Counts down the items still running: with three items, the callback fires on the
            // third completion. This relies on each previewer reporting completion once per item.
            int runningAnimation = preparedAnimations.Count;

            preparedAnimations.ForEach(o =>
            {
                PreviewAnimationData(o, () =>
                {
                    runningAnimation--;
                    if (runningAnimation <= 0)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Dispatches one item: to the first matching custom handler, else to the tween, active or
        /// model previewer by type. Any other item completes at once so that the group countdown is
        /// not left waiting.
        /// </summary>
        private void PreviewAnimationData(AnimationItemData animationData, Action callback)
        {
            for (int i = 0; i < previewActions.Count; i++)
            {
                if (previewActions.Keys.ToObservableList(true)[i](animationData))
                {
                    previewActions[previewActions.Keys.ToObservableList(true)[i]].PreviewAnimation(this, animationData, callback);
                    return;
                }
            }

            if (animationData is TweenAnimationItemData)
            {
                tweenPreviewer.PreviewAnimation(this, animationData, callback);
                return;
            }
            else if (animationData is ActiveAnimationItemData)
            {
                activePreviewer.PreviewAnimation(this, animationData, callback);
                return;
            }
            else if (animationData is ModelAnimationItemData)
            {
                bundlePreviewer.PreviewAnimation(this, animationData, callback);
                return;
            }

            if (callback != null)
            {
                callback();
            }
        }

        public void TogglePausePreview()
        {
            if (!IsOnPreview)
            {
                return;
            }

            // The current group is prepared again, which runs the prepare actions anew, and each
            // resulting item is toggled.
            ObservableList<AnimationItemData> preparedAnimations = GetPreparedAnimations(sceneTimelineData[currentStep].Groups[CurrentGroup]);
            preparedAnimations.ForEach(x =>
            {
                TogglePauseAnimationData(x);
            });
        }

        /// <summary>
        /// Built-in fallbacks exist only for tween and model items; any other item is left as it is
        /// unless a custom handler matches it.
        /// </summary>
        private void TogglePauseAnimationData(AnimationItemData animationData)
        {
            for (int i = 0; i < previewActions.Count; i++)
            {
                if (previewActions.Keys.ToObservableList(true)[i](animationData))
                {
                    previewActions[previewActions.Keys.ToObservableList(true)[i]].TogglePauseAnimation(animationData);
                    return;
                }
            }

            if (animationData is TweenAnimationItemData)
            {
                tweenPreviewer.TogglePauseAnimation(animationData);
                return;
            }
            else if (animationData is ModelAnimationItemData)
            {
                bundlePreviewer.TogglePauseAnimation(animationData);
                return;
            }
        }

        public void StopPreview()
        {
            if (!IsOnPreview)
            {
                return;
            }

            // Only the items of the current group are stopped; the preview flag is then cleared,
            // which raises previewStateChanged.
            ObservableList<AnimationItemData> preparedAnimations = GetPreparedAnimations(sceneTimelineData[currentStep].Groups[CurrentGroup]);
            preparedAnimations.ForEach(x =>
            {
                StopAnimationData(x);
            });

            IsOnPreview = false;
        }

        private void StopAnimationData(AnimationItemData animationData)
        {
            for (int i = 0; i < previewActions.Count; i++)
            {
                if (previewActions.Keys.ToObservableList(true)[i](animationData))
                {
                    previewActions[previewActions.Keys.ToObservableList(true)[i]].StopAnimation(animationData);
                    return;
                }
            }

            if (animationData is TweenAnimationItemData)
            {
                tweenPreviewer.StopAnimation(animationData);
                return;
            }
            else if (animationData is ModelAnimationItemData)
            {
                bundlePreviewer.StopAnimation(animationData);
                return;
            }
        }
    }
}
