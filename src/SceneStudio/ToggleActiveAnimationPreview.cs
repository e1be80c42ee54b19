/*
 * Previews a toggle entry by setting the target's active state, then handing the callback to
 * PreviewManager.StartWait. With no target, the callback runs immediately.
 */
namespace SceneStudio
{
    public class ToggleActiveAnimationPreview : Singleton<ToggleActiveAnimationPreview>
    {
        public void PreviewToggleActiveAnimation(ToggleActiveAnimationDescription animationData,System.Action callback)
        {
            var data = animationData;
            if (data.Target)
            {
                data.Target.gameObject.SetActive(data.Active);
                Singleton<PreviewManager>.Instance.StartWait(callback);
            }
            else
            {
                callback?.Invoke();
            }
        }
    }
}
