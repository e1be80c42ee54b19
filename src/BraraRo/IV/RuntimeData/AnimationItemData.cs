/*
 * The items a timeline group plays: a transform tween, switching an object on or off, playing a
 * span of the object's model animation, or custom data that a registered previewer acts on.
 */
namespace BraraRo.IV.RuntimeData
{
    using UnityEngine;

    /// <summary>
    /// The item kinds as scene files number them.
    /// </summary>
    public enum AnimationItemType
    {
        Transform = 0,
        Active = 1,
        Model = 2,
        Custom = 3
    }

    public abstract class AnimationItemData
    {
        public string Name { get; set; }
    }

    public class TweenAnimationItemData : AnimationItemData
    {
        /// <summary>
        /// 相对坐标: the targets are the local values to reach; Offset: they are added to the current ones.
        /// </summary>
        public enum CoordinateSystemType
        {
            相对坐标 = 0,
            Offset = 1
        }

        /// <summary>
        /// The ease as scene files number it: the number of the tweening library's ease.
        /// </summary>
        public struct Ease
        {
            private readonly int value;

            private Ease(int value)
            {
                this.value = value;
            }

            public static explicit operator Ease(int value)
            {
                return new Ease(value);
            }

            public static explicit operator int(Ease ease)
            {
                return ease.value;
            }

            public static implicit operator DG.Tweening.Ease(Ease ease)
            {
                return (DG.Tweening.Ease)ease.value;
            }

            public static implicit operator Ease(DG.Tweening.Ease ease)
            {
                return new Ease((int)ease);
            }
        }

        public Transform Target { get; set; }

        public bool PositionActive { get; set; }

        public bool RotationActive { get; set; }

        public bool ScaleActive { get; set; }

        public CoordinateSystemType TransformType { get; set; }

        public float Duration { get; set; }

        public Vector3 TargetPosition { get; set; }

        public Vector3 TargetRotation { get; set; }

        public Vector3 TargetScale { get; set; } = Vector3.one;

        public Ease TransformationType { get; set; } = DG.Tweening.Ease.Linear;
    }

    public class ActiveAnimationItemData : AnimationItemData
    {
        public Transform Target { get; set; }

        public bool Active { get; set; }
    }

    /// <summary>
    /// Plays the target's model animation from StartTime at Speed for DurationTime seconds, after
    /// DelayTime; TotalTime is the clip's length.
    /// </summary>
    public class ModelAnimationItemData : AnimationItemData
    {
        public Transform Target { get; set; }

        public float TotalTime { get; set; }

        public float DelayTime { get; set; }

        public float StartTime { get; set; }

        public float Speed { get; set; } = 1f;

        public float DurationTime { get; set; }
    }

    public class CustomAnimationItemData : AnimationItemData
    {
        public CustomData AnimationCustomData { get; set; }
    }
}
