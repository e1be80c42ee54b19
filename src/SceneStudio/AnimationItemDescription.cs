/*
 * The animations a timeline group holds. Apply puts the scene in the state an animation ends in,
 * without playing it: a tween's target at its end position, rotation (Euler angles) and scale, a
 * toggled object shown or hidden, a bundle animation's object posed at the time its play stops.
 * Audio, video and text items leave nothing behind, so their Apply does nothing.
 */
using UnityEngine;

namespace SceneStudio
{
    public class AnimationItemDescription
    {
        public virtual void Apply()
        {
        }
    }

    public class TransformTweenAnimationDescription : AnimationItemDescription
    {
        /// <summary>
        /// The tween's ease, stored as its number and usable wherever DOTween's Ease is.
        /// </summary>
        public struct Ease
        {
            readonly int value;

            Ease(int value)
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

        public float Duration { get; set; }

        public Vector3 TargetPosition { get; set; }

        public Vector3 TargetRotation { get; set; }

        public Vector3 TargetScale { get; set; } = Vector3.one;

        public Ease TransformType { get; set; } = DG.Tweening.Ease.Linear;

        public override void Apply()
        {
            if (Target)
            {
                Target.localPosition = TargetPosition;
                Target.localEulerAngles = TargetRotation;
                Target.localScale = TargetScale;
            }
        }
    }

    public class ToggleActiveAnimationDescription : AnimationItemDescription
    {
        public Transform Target { get; set; }

        public bool Active { get; set; }

        public override void Apply()
        {
            if (Target)
            {
                Target.gameObject.SetActive(Active);
            }
        }
    }

    public class PlayBundleAnimationDescription : AnimationItemDescription
    {
        public ObjectData Target { get; set; }

        public float TotalTime { get; set; }

        public float DelayTime { get; set; }

        public float StartTime { get; set; }

        public float Speed { get; set; } = 1f;

        public float DurationTime { get; set; }

        public override void Apply()
        {
            var animation = Target ? Target.GetComponent<Animation>() : null;
            var state = animation ? animation[Singleton<AnimationManager>.Instance.ClipName] : null;
            if (state == null)
            {
                return;
            }
            state.enabled = true;
            state.time = StartTime + DurationTime * Speed;
            animation.Sample();
            state.enabled = false;
        }
    }

    public class PlayAudioAnimationDescription : AnimationItemDescription
    {
        public string Path { get; set; }

        public bool Loop { get; set; }

        public float Duration { get; set; }
    }

    public class PlayVideoAnimationDescription : AnimationItemDescription
    {
        public string Path { get; set; }

        public bool Loop { get; set; }

        public float Duration { get; set; }
    }

    public class PlayContextAnimationDescription : AnimationItemDescription
    {
        public string Text { get; set; }

        public float Duration { get; set; }
    }
}
