/*
 * Each frame, moves this object to the scaled mouse position and shares that position with
 * VRInputModule. It also forwards trigger enters, trigger exits and left clicks on the touched
 * collider to that module.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Extensions/VR Cursor")]
	public class VRCursor : MonoBehaviour
	{
		public float xSens;
		public float ySens;

		private Collider currentCollider;


		void Update()
		{		
			// Y is scaled and then moved down one unit, and z keeps the current depth so the
			// cursor stays in its plane.
			Vector3 mouse = new Vector3(Input.mousePosition.x * xSens, Input.mousePosition.y * ySens - 1, transform.position.z);

			transform.position = mouse;

			VRInputModule.cursorPosition = transform.position;

			if (Input.GetMouseButtonDown(0) && currentCollider)
			{
				VRInputModule.PointerSubmit(currentCollider.gameObject);
			}
		}


		private void OnTriggerEnter(Collider other)
		{
			VRInputModule.PointerEnter(other.gameObject);
			currentCollider = other;
		}

		private void OnTriggerExit(Collider other)
		{
			VRInputModule.PointerExit(other.gameObject);
			// Any exit clears the target, even the exit of an older collider while a newer one is
			// still touched.
			currentCollider = null;
		}	
	}
}
