/*
 * Plays a model item on its target's legacy Animation component: after DelayTime the "Default" clip
 * plays from StartTime at Speed, and after DurationTime more it stops and the item is done. The
 * waiting runs as a tween sequence, so pausing and stopping reach it.
 */
namespace BraraRo.IV.RuntimeData
{
    using System;
    using System.Collections.Generic;
    using DG.Tweening;
    using UnityEngine;

    public class ScenePlayBundleAnimationPreview : IAnimationItemPreview
    {
        private const string ClipName = "Default";

        /// <summary>
        /// Holds one sequence per item that is still playing; an entry is removed when its sequence
        /// ends or is stopped, and pausing or stopping only acts on items that have an entry.
        /// </summary>
        private readonly Dictionary<ModelAnimationItemData, Sequence> SequenceDic = new Dictionary<ModelAnimationItemData, Sequence>();

        /// <summary>
        /// Returns null unless the target has an Animation component with a "Default" clip, so
        /// every caller needs only a single null check.
        /// </summary>
        private static Animation GetAnimation(ModelAnimationItemData data)
        {
            if (data == null || data.Target == null)
            {
                return null;
            }
            var animation = data.Target.GetComponent<Animation>();
            return animation != null && animation[ClipName] != null ? animation : null;
        }

        public void Apply(AnimationItemData animationItemData)
        {
            var data = animationItemData as ModelAnimationItemData;
            var animation = GetAnimation(data);
            if (animation == null)
            {
                return;
            }
            var state = animation[ClipName];
            // The end state is the clip time the item reaches: with StartTime 1, DurationTime 2
            // and Speed 1.5, the clip is sampled at 4 seconds.
            state.time = data.StartTime + data.DurationTime * data.Speed;
            // The state is enabled only for Sample to pose the object, then disabled so the clip
            // does not go on playing.
            state.enabled = true;
            animation.Sample();
            state.enabled = false;
        }

        public void PreviewAnimation(TimelineData previewer, AnimationItemData animationData, Action callback)
        {
            var data = animationData as ModelAnimationItemData;
            var animation = GetAnimation(data);
            // With nothing to play, or a start past the clip's length, the callback runs at once
            // so the timeline can move on.
            if (animation == null || data.TotalTime < data.StartTime)
            {
                callback?.Invoke();
                return;
            }
            var sequence = DOTween.Sequence();
            SequenceDic[data] = sequence;
            sequence.AppendInterval(data.DelayTime);
            sequence.AppendCallback(() =>
            {
                var state = animation[ClipName];
                // Time and speed are set just before Play, after the delay, so the clip starts at
                // StartTime.
                state.time = data.StartTime;
                state.speed = data.Speed;
                animation.Play(ClipName);
            });
            sequence.AppendInterval(data.DurationTime);
            sequence.AppendCallback(() =>
            {
                if (animation.isPlaying)
                {
                    animation.Stop();
                }
                // The entry is removed before the callback, so later pause or stop calls for this
                // item do nothing.
                SequenceDic.Remove(data);
                callback?.Invoke();
            });
        }

        public void TogglePauseAnimation(AnimationItemData animationData)
        {
            var data = animationData as ModelAnimationItemData;
            Sequence sequence;
            if (data == null || !SequenceDic.TryGetValue(data, out sequence))
            {
                return;
            }
            sequence.TogglePause();
            var animation = GetAnimation(data);
            if (animation != null)
            {
                // After the toggle, a speed of 0 freezes the clip while the sequence is paused,
                // and resuming restores the item's speed.
                animation[ClipName].speed = sequence.IsPlaying() ? data.Speed : 0f;
            }
        }

        public void StopAnimation(AnimationItemData animationData)
        {
            var data = animationData as ModelAnimationItemData;
            Sequence sequence;
            if (data == null || !SequenceDic.TryGetValue(data, out sequence))
            {
                return;
            }
            // Killing the sequence means its end callback never runs, so the item's callback is
            // not invoked.
            sequence.Kill();
            SequenceDic.Remove(data);
            var animation = GetAnimation(data);
            if (animation != null)
            {
                animation.Stop();
            }
        }
    }
}
