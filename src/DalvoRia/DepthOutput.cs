/*
 * Makes the camera produce a depth texture and, for each rendered frame, blits the image into the
 * depth texture through a material. The material comes from the assigned shader or from a hidden
 * shader found by name, and the texture is created at 512 by 512 when none is assigned. The
 * camera's own image then passes to dest unchanged.
 */
using UnityEngine;

namespace DalvoRia
{
	[RequireComponent(typeof(Camera))]
	public class DepthOutput : MonoBehaviour
	{
		[SerializeField]
		protected RenderTexture depth;
		public RenderTexture Depth
		{
			get {return depth;}
		}

		[SerializeField]
		protected Shader shader;

		protected Material material;

		private void Start()
		{
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;

			if(depth == null)
			{
				depth = new RenderTexture(512, 512, 0, RenderTextureFormat.ARGB32);
				depth.Create();
			}

			if(shader == null)
				material = new Material(Shader.Find("Hidden/DalvoRia/DepthOutput"));
			else
				material = new Material(shader);
		}

		private void OnRenderImage(RenderTexture src, RenderTexture dest)
		{
			Graphics.Blit(src, depth, material);
			Graphics.Blit(src, dest);
		}
	}
}
