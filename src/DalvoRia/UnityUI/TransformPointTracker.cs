/*
 * Moves a UI RectTransform every frame so it sits over the screen position of a 3D Transform seen
 * through a camera. Start caches the outermost Canvas above the rect. Update projects the target's
 * world position to a screen point and converts it into the local space of the rect's parent,
 * passing the camera only when that canvas is Screen Space - Camera.
 */
using UnityEngine;
using UnityEngine.UI;


namespace DalvoRia.UnityUI
{
	[AddComponentMenu("DalvoRia/UnityUI/TransformPointTracker")]
	public class TransformPointTracker : MonoBehaviour
	{
		[SerializeField] protected Camera targetCamera;
		[SerializeField] protected Transform targetTransform;
		[SerializeField] protected RectTransform rect;

		protected Canvas canvas;

		#region properties

		public Camera TargetCamera { get{ return targetCamera; } set{ targetCamera = value; } }
		public Transform TargetTransform { get{ return targetTransform; } set{ targetTransform = value; } }
		public RectTransform Rect { get{ return rect; } set{ rect = value; } }

		#endregion

		#region private

		private void Start()
		{
			// GetComponentsInParent lists the rect first and then walks upward, so the last
			// element is the outermost Canvas, whose render mode picks the conversion in Update.
			canvas = rect.GetComponentsInParent<Canvas>()[ rect.GetComponentsInParent<Canvas>().Length - 1];
		}

		private void Update()
		{
			if(!targetCamera) return;
			if(!targetTransform) return;
			if(!canvas) return;
			if(!rect) return;
			// A World Space canvas matches neither branch below, so the rect is left where it is.
			if(canvas.renderMode == RenderMode.ScreenSpaceOverlay)
			{
				Vector2 overlayPoint;
				RectTransformUtility.ScreenPointToLocalPointInRectangle (rect.parent as RectTransform, targetCamera.WorldToScreenPoint(targetTransform.position), null, out overlayPoint);
				rect.localPosition = overlayPoint;
			}
			if(canvas.renderMode == RenderMode.ScreenSpaceCamera)
			{
				Vector2 cameraPoint;
				RectTransformUtility.ScreenPointToLocalPointInRectangle (rect.parent as RectTransform, targetCamera.WorldToScreenPoint(targetTransform.position), targetCamera, out cameraPoint);
				rect.localPosition = cameraPoint;
			}
		}
		#endregion
	}

}
