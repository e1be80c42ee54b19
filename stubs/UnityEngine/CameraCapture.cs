// Stand-in for the parts of UnityEngine.Camera, RenderTexture and Graphics that reading back a
// camera's image uses. Nothing is drawn: each frame after LateUpdate an enabled camera "renders" a
// screen-sized RenderTexture and hands it to OnRenderImage(src, dest) on its GameObject's behaviours;
// Blit and ReadPixels check and carry sizes, not pixels.
using System;
using System.Reflection;

namespace UnityEngine
{
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

	public partial class Camera : Behaviour
	{
		/// <summary>Takes the other camera's settings, and its place as Unity does.</summary>
		public void CopyFrom(Camera other)
		{
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
			gameObject.layer = other.gameObject.layer;
		}

		/// <summary>The engine's render step: the frame goes to the behaviours' OnRenderImage.</summary>
		internal void Render()
		{
			RenderTexture frame = null;
			foreach (var b in gameObject.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = b.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
					null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
				if (m == null || !b.isActiveAndEnabled) continue;
				if (frame == null) frame = new RenderTexture(Screen.width, Screen.height, 24);
				try { m.Invoke(b, new object[] { frame, null }); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
		}
	}

	public partial class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		public RenderTextureFormat format { get; private set; }

		/// <summary>The texture that ReadPixels reads from; null is the screen.</summary>
		public static RenderTexture active { get; set; }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}
	}

	public static partial class Graphics
	{
		/// <summary>Copies the source into the destination (null: the screen).</summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
			if (source == null) throw new ArgumentNullException("source");
		}
	}

	public partial class Texture2D
	{
		/// <summary>Reads the active render texture's (or the screen's) pixels in the rectangle into this texture at (x, y).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = RenderTexture.active != null ? RenderTexture.active.width : Screen.width;
			int h = RenderTexture.active != null ? RenderTexture.active.height : Screen.height;
			if (source.x < 0 || source.y < 0 || source.xMax > w || source.yMax > h || destX + source.width > width || destY + source.height > height)
				throw new ArgumentException("Trying to read pixel out of bounds");
			encoded = null;
		}
	}
}
