/*
 * Previews a bundle animation entry by playing the target's legacy Animation clip, named by
 * AnimationManager.ClipName, from a start time for a fixed duration. The preview method checks the
 * target and routes the callback through PreviewManager.StartWait, either directly or after the
 * PlayWithAnimation coroutine ends.
 */
using System.Collections;
using UnityEngine;

namespace SceneStudio
{
    public class PlayBundleAnimationPreview : Singleton<PlayBundleAnimationPreview>
    {
        public void PreviewPlayBundleAnimation(PlayBundleAnimationDescription animationData,System.Action callback)
        {
            var data  = animationData;
            if (data.Target)
            {
                var anim = data.Target.GetComponent<Animation>();
                if (!anim)
                {
                    Singleton<PreviewManager>.Instance.StartWait(callback);
                    return;
                }
                // The clip plays only when the start offset is within the total length. For
                // example, StartTime 5 with TotalTime 3 skips playback but still waits.
                if (data.TotalTime >= data.StartTime)
                {
                    StartCoroutine(PlayWithAnimation(anim, data.DelayTime, data.StartTime, data.Speed, data.DurationTime,
                        ()=>Singleton<PreviewManager>.Instance.StartWait(callback)));
                    
                }
                else
                {
                    Singleton<PreviewManager>.Instance.StartWait(callback);
                }
            }
            else
            {
                // With no target, the callback fires at once and skips PreviewManager's wait.
                callback?.Invoke();
            }
        }

        public IEnumerator PlayWithAnimation(Animation data, float delayTime, float startTime, float speed,
            float durationTime,System.Action action=null)
        {
            yield return new WaitForSeconds(delayTime);
            var animationManager = Singleton<AnimationManager>.Instance;
            var item = data[animationManager.ClipName];
            item.time = startTime;
            item.speed = speed;//播放速度
            data.Play(animationManager.ClipName);
            yield return new WaitForSeconds(durationTime);
            // This cuts the clip off at durationTime even if it would run longer.
            if (data.isPlaying)
            {
                data.Stop();
            }
            action?.Invoke();
        }
    }
}
