/*
 * Drives Transform changes from TweenAnimationItemData in two ways: Apply jumps straight to the
 * end values, while PreviewAnimation animates towards them with a DOTween Sequence. Each data item
 * owns at most one Sequence in SequenceDic. A new preview kills and replaces the old one, and
 * TogglePauseAnimation and StopAnimation act on whatever sequence is stored for that item.
 * CoordinateSystemType picks the mode: with 相对坐标 the target values are set as given, otherwise
 * they are added to the current local values. Only position, rotation and scale with their flag on
 * take part.
 */
namespace BraraRo.IV.RuntimeData
{
    using DG.Tweening;
    using System;
    using System.Collections.Generic;

    public class SceneTransformTweenAnimationPreview : IAnimationItemPreview
    {
        /// <summary>
        /// Keyed by the data object itself, so repeated previews of one item share a slot. Killed
        /// sequences stay stored until a later preview replaces them.
        /// </summary>
        readonly Dictionary<TweenAnimationItemData, Sequence> SequenceDic = new Dictionary<TweenAnimationItemData, Sequence>();

        public void Apply(AnimationItemData animationItemData)
        {
            var data = animationItemData as TweenAnimationItemData;
            if (data == null || data.Target == null)
            {
                return;
            }
            // With 相对坐标 the values are assigned. Otherwise they are added, so a localPosition of
            // (1,0,0) with TargetPosition (0,2,0) becomes (1,2,0).
            if (data.TransformType == TweenAnimationItemData.CoordinateSystemType.相对坐标)
            {
                if (data.PositionActive)
                {
                    data.Target.localPosition = data.TargetPosition;
               }
                if (data.RotationActive)
                {
                    data.Target.localEulerAngles = data.TargetRotation;
                }
                if (data.ScaleActive)
                {
                    data.Target.localScale = data.TargetScale;
                }
            }
            else
            {
                if (data.PositionActive)
                {
                    data.Target.localPosition += data.TargetPosition;
                }
                if (data.RotationActive)
                {
                    data.Target.localEulerAngles += data.TargetRotation;
                }
                if (data.ScaleActive)
                {
                    data.Target.localScale += data.TargetScale;
                }
            }
        }

        public void PreviewAnimation(TimelineData previewer, AnimationItemData animationData, Action callback)
        {

            var data = animationData as TweenAnimationItemData;
            if (data.Target)
            {
                // If no flag is on, no sequence is created and the callback runs straight away
                // below.
                if (data.PositionActive || data.RotationActive || data.ScaleActive)
                {

                    Ease ease = data.TransformationType;
                    // Killing the previous sequence stops its tweens before new ones start on the
                    // same Transform, so two sequences never drive the same properties at once.
                    if (SequenceDic.ContainsKey(data))
                    {
                        SequenceDic[data].Kill();
                        SequenceDic[data] = DOTween.Sequence();
                    }
                    else
                    {
                        SequenceDic.Add(data, DOTween.Sequence());
                    }

                    if (data.TransformType == TweenAnimationItemData.CoordinateSystemType.相对坐标)
                    {
                        if (data.PositionActive)
                        {
                            // Join places every tween at the start of the sequence, so position,
                            // rotation and scale run in parallel over the same Duration.
                            SequenceDic[data].Join(data.Target.DOLocalMove(data.TargetPosition, data.Duration).SetEase(ease));
                        }
                        if (data.RotationActive)
                        {
                            // FastBeyond360 rotates the full angle instead of taking the shortest
                            // path, so a TargetRotation of (0,720,0) spins twice.
                            SequenceDic[data].Join(data.Target.DOLocalRotate(data.TargetRotation, data.Duration, RotateMode.FastBeyond360).SetEase(ease));
                        }
                        if (data.ScaleActive)
                        {
                            SequenceDic[data].Join(data.Target.DOScale(data.TargetScale, data.Duration).SetEase(ease));
                        }
                        // The callback is appended after the joined tweens, so it fires only once
                        // all of them have finished.
                        SequenceDic[data].AppendCallback(delegate () { callback(); });
                    }
                    else
                    {
                        if (data.PositionActive)
                        {
                            // SetRelative treats each target as an offset from the value at tween
                            // start, which matches the additive branch in Apply.
                            SequenceDic[data].Join(data.Target.DOLocalMove(data.TargetPosition, data.Duration).SetEase(ease).SetRelative());
                        }
                        if (data.RotationActive)
                        {
                            SequenceDic[data].Join(data.Target.DOLocalRotate(data.TargetRotation, data.Duration, RotateMode.FastBeyond360).SetEase(ease).SetRelative());
                        }
                        if (data.ScaleActive)
                        {
                            SequenceDic[data].Join(data.Target.DOScale(data.TargetScale, data.Duration).SetEase(ease).SetRelative());
                        }
                        SequenceDic[data].AppendCallback(delegate () { callback(); });
                    }
                    return;
                }
            }
            // Reached when the target is missing or no flag is on.
            callback?.Invoke();
        }

        public void TogglePauseAnimation(AnimationItemData animationData)
        {
            var data = animationData as TweenAnimationItemData;

            // Items that were never previewed have no sequence, so nothing happens.
            if (SequenceDic.ContainsKey(data))
            {
                SequenceDic[data].TogglePause();
            }
        }

        public void StopAnimation(AnimationItemData animationData)
        {
            var data = animationData as TweenAnimationItemData;
            if (SequenceDic.ContainsKey(data))
            {
                // Kill leaves the Transform where the tweens stopped, and the appended callback
                // does not fire.
                SequenceDic[data].Kill();
            }
        }
    }
}
