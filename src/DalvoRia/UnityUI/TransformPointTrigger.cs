/*
 * Fires onEnter once when a 3D Transform's screen projection moves inside a UI rectangle, and
 * onExit once when it leaves. Update tests containment every frame and compares the result with
 * the stored current flag, so each event fires only on a change and not on every frame.
 */
using UnityEngine;
using UnityEngine.UI;


namespace DalvoRia.UnityUI
{
	[AddComponentMenu("DalvoRia/UnityUI/TransformPointTrigger")]
	public class TransformPointTrigger : MonoBehaviour
	{
		[SerializeField] protected Camera targetCamera;
		[SerializeField] protected Transform targetTransform;
		[SerializeField] protected RectTransform rect;

		[SerializeField] protected UnityEvent onEnter;
		[SerializeField] protected UnityEvent onExit;

		/// <summary>
		/// True while the point was inside at the last check. It starts false, so a point that is
		/// already inside on the first frame fires onEnter.
		/// </summary>
		protected bool current;

		#region properties

		public Camera TargetCamera { get{ return targetCamera; } set{ targetCamera = value; } }
		public Transform TargetTransform { get{ return targetTransform; } set{ targetTransform = value; } }
		public RectTransform Rect { get{ return rect; } set{ rect = value; } }
		public UnityEvent OnEnter { get{ return onEnter; } }
		public UnityEvent OnExit { get{ return onExit; } }

		#endregion

		#region private

		private void Update()
		{
			if(!targetCamera) return;
			if(!targetTransform) return;
			if(!rect) return;
			if(RectTransformUtility.RectangleContainsScreenPoint(rect, targetCamera.WorldToScreenPoint(targetTransform.position)))
			{
				if(!current)
				{
					current = true;
					onEnter.Invoke();
				}
			}
			else
			{
				if(current)
				{
					current = false;
					onExit.Invoke();
				}
			}
		}
		#endregion
	}

}
