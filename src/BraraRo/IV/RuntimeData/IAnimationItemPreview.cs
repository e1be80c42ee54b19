/*
 * What plays one kind of timeline item: set its end state at once, play it and call back when it
 * ends, pause or resume it, stop it.
 */
namespace BraraRo.IV.RuntimeData
{
    using System;

    public interface IAnimationItemPreview
    {
        void Apply(AnimationItemData animationItemData);

        void PreviewAnimation(TimelineData previewer, AnimationItemData animationData, Action callback);

        void TogglePauseAnimation(AnimationItemData animationData);

        void StopAnimation(AnimationItemData animationData);
    }
}
