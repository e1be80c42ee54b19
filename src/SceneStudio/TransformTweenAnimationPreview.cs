/*
 * Previews a transform tween by running DOTween position, rotation and scale tweens on the target
 * in parallel, all with one duration and ease. Only the scale tween's completion hands the
 * callback to PreviewManager.StartWait.
 */
using DG.Tweening;
using UnityEngine;
namespace SceneStudio
{
    public class TransformTweenAnimationPreview : Singleton<TransformTweenAnimationPreview>
    {
        public void PreviewTransformTweenAnimation(AnimationItemDescription animationData, System.Action callback)
        {
            // Callers must pass a TransformTweenAnimationDescription, because the as-cast yields
            // null for any other type.
            var data = animationData as TransformTweenAnimationDescription;
            if (data.Target)
            {
                var type = data.TransformType;
                var tween = data.Target.DOLocalMove(data.TargetPosition, data.Duration).SetEase(type); 
                var tween2 = data.Target.DOLocalRotate(data.TargetRotation, data.Duration, RotateMode.Fast).SetEase(type); 
                var tween3 = data.Target.DOScale(data.TargetScale, data.Duration).SetEase(type).OnComplete(()=>Singleton<PreviewManager>.Instance.StartWait(callback));
            }
            else
            {
                callback?.Invoke();
            }
        }
    }
}
