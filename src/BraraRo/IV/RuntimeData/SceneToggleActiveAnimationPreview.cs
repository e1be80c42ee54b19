/*
 * Sets a target's active state from an ActiveAnimationItemData, either at once through Apply or as
 * a preview that finishes immediately by running the callback. Pause and stop do nothing because
 * the change takes no time.
 */
namespace BraraRo.IV.RuntimeData
{
    using System;

    public class SceneToggleActiveAnimationPreview : IAnimationItemPreview
    {
        public void Apply(AnimationItemData animationItemData)
        {
            var data = animationItemData as ActiveAnimationItemData;
            if (data.Target == null)
            {
                return;
            }
            data.Target.gameObject.SetActive(data.Active);
        }

        public void PreviewAnimation(TimelineData previewer, AnimationItemData animationData, Action callback)
        {
            var data = animationData as ActiveAnimationItemData;
            // Unity's bool conversion treats a destroyed target as missing, so in that case only
            // the callback runs.
            if (data.Target) {
                data.Target.gameObject.SetActive(data.Active);
                callback();
                return;
            }
            callback?.Invoke();
        }

        public void TogglePauseAnimation(AnimationItemData animationData)
        {
        }

        public void StopAnimation(AnimationItemData animationData)
        {
        }
    }
}
