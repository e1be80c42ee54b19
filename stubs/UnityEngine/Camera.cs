// Stand-in for UnityEngine.Camera, Ray, Plane, RenderTexture and Graphics: a perspective camera that
// projects between world points and the screen (Screen.width x Screen.height, or its target texture),
// and a render pass after LateUpdate that hands each enabled camera's image to the OnRenderImage of
// the scripts on its object. Nothing is drawn: textures hold their size and format, and Blit copies
// no pixels.
using System;
using System.Reflection;

namespace UnityEngine
{
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RFloat = 14 }

	public struct Ray
	{
		Vector3 dir;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 origin { get; set; }
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
		public Vector3 GetPoint(float distance) { return origin + dir * distance; }
	}

	public struct Plane
	{
		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}
		public Vector3 normal { get; set; }
		public float distance { get; set; }

		/// <summary>Where the ray meets the plane: false when it runs parallel or the plane lies behind it.</summary>
		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, normal);
			float from = -Vector3.Dot(ray.origin, normal) - distance;
			if (Math.Abs(along) < 1e-6f) { enter = 0f; return false; }
			enter = from / along;
			return enter > 0f;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		bool created;
		/// <summary>The texture that ReadPixels reads from; null is the screen.</summary>
		public static RenderTexture active { get; set; }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp) { }

		public bool Create() { created = true; return true; }
		public bool IsCreated() { return created; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public class Camera : Behaviour
	{
		RenderTexture image;

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public DepthTextureMode depthTextureMode { get; set; }
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		/// <summary>Takes the other camera's settings, and its place and layer as Unity does.</summary>
		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			depthTextureMode = other.depthTextureMode;
			targetTexture = other.targetTexture;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
			gameObject.layer = other.gameObject.layer;
		}

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

		/// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = p.z * TanHalfFov, w = h * aspect;
			return new Vector3((p.x / w + 1f) / 2f * pixelWidth, (p.y / h + 1f) / 2f * pixelHeight, p.z);
		}

		/// <summary>The ray from the near plane through a screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float t = TanHalfFov;
			var view = new Vector3((position.x / pixelWidth * 2f - 1f) * t * aspect, (position.y / pixelHeight * 2f - 1f) * t, 1f);
			Vector3 dir = transform.rotation * view;
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}

		/// <summary>The frame's render pass: OnRenderImage(image, target) on each script beside an enabled camera.</summary>
		internal static void Render()
		{
			foreach (var camera in FindObjectsOfType<Camera>())
			{
				if (!camera.enabled) continue;
				if (camera.image == null || camera.image.width != camera.pixelWidth || camera.image.height != camera.pixelHeight)
					camera.image = new RenderTexture(camera.pixelWidth, camera.pixelHeight, 24, RenderTextureFormat.Default);
				foreach (var script in camera.GetComponents<MonoBehaviour>())
				{
					if (!script.enabled) continue;
					var m = script.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (m == null) continue;
					try { m.Invoke(script, new object[] { camera.image, camera.targetTexture }); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				}
			}
		}
	}
}
