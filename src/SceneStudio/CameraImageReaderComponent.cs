/*
 * Copies the first frame its camera renders into a new ARGB32 Texture2D and passes it to the
 * callback given to TakeImage. Later frames are ignored until TakeImage is called again.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SceneStudio
{
    public class CameraImageReaderComponent : MonoBehaviour
    {
        bool finished = false;

        UnityAction<Texture2D> onFinished;

        public void TakeImage(UnityAction<Texture2D> onFinished)
        {
            finished = false;

            this.onFinished = onFinished;
        }

        private void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            if (finished)
            {
                return;
            }

            var tex2d = new Texture2D(src.width, src.height, TextureFormat.ARGB32, false);

            // The active render texture is saved and restored because ReadPixels reads from
            // whichever one is active.
            var previousActive = RenderTexture.active;

            var temp = RenderTexture.GetTemporary(src.width, src.height, 0, RenderTextureFormat.ARGB32);

            Graphics.Blit(src, temp);

            RenderTexture.active = temp;

            tex2d.ReadPixels(new Rect(0, 0, src.width, src.height), 0, 0);

            RenderTexture.active = previousActive;

            RenderTexture.ReleaseTemporary(temp);

            // Apply uploads the read pixels so the texture can be drawn.
            tex2d.Apply();

            finished = true;

            if (onFinished != null) onFinished(tex2d);
        }
    }
}
