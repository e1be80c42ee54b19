/*
 * Steps a timeline runs over a group's items before playing or applying them, in the order of their
 * priority. The built-in ones drop the items of their kind whose target object is gone, since those
 * have nothing to play on.
 */
namespace BraraRo.IV.RuntimeData
{
    using Common;

    public abstract class AnimationGroupPrepareBase
    {
        protected AnimationGroupPrepareBase(int priority)
        {
            Priority = priority;
        }

        public int Priority { get; private set; }

        public abstract void Prepare(ObservableList<AnimationItemData> animations);

        protected static void RemoveWhere(ObservableList<AnimationItemData> animations, System.Predicate<AnimationItemData> match)
        {
            animations.ForEach(x =>
            {
                if (match(x))
                {
                    animations.Remove(x);
                }
            });
        }
    }

    public class ModelAnimationPrepareAction : AnimationGroupPrepareBase
    {
        public ModelAnimationPrepareAction(int priority) : base(priority)
        {
        }

        public override void Prepare(ObservableList<AnimationItemData> animations)
        {
            RemoveWhere(animations, x => x is ModelAnimationItemData && (x as ModelAnimationItemData).Target == null);
        }
    }

    public class TweenAnimationPrepareAction : AnimationGroupPrepareBase
    {
        public TweenAnimationPrepareAction(int priority) : base(priority)
        {
        }

        public override void Prepare(ObservableList<AnimationItemData> animations)
        {
            RemoveWhere(animations, x => x is TweenAnimationItemData && (x as TweenAnimationItemData).Target == null);
        }
    }

    public class ActiveAnimationPrepareAction : AnimationGroupPrepareBase
    {
        public ActiveAnimationPrepareAction(int priority) : base(priority)
        {
        }

        public override void Prepare(ObservableList<AnimationItemData> animations)
        {
            RemoveWhere(animations, x => x is ActiveAnimationItemData && (x as ActiveAnimationItemData).Target == null);
        }
    }
}
