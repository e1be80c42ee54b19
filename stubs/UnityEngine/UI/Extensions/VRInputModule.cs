// Stand-in for UI Extensions' VRInputModule: the VR cursor's position, and the pointer enter, exit and
// submit that it hands to the enabled handlers on the object the cursor touches.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	public class VRInputModule : MonoBehaviour
	{
		public static Vector3 cursorPosition;

		public static void PointerEnter(GameObject obj)
		{
			foreach (var h in Handlers<IPointerEnterHandler>(obj)) h.OnPointerEnter(new PointerEventData { position = cursorPosition });
		}

		public static void PointerExit(GameObject obj)
		{
			foreach (var h in Handlers<IPointerExitHandler>(obj)) h.OnPointerExit(new PointerEventData { position = cursorPosition });
		}

		public static void PointerSubmit(GameObject obj)
		{
			foreach (var h in Handlers<ISubmitHandler>(obj)) h.OnSubmit(new BaseEventData());
		}

		static List<T> Handlers<T>(GameObject obj)
		{
			var found = new List<T>();
			if (obj == null || !obj.activeInHierarchy) return found;
			foreach (var h in obj.GetComponents<T>())
			{
				var b = h as Behaviour;
				if (b == null || b.enabled) found.Add(h);
			}
			return found;
		}
	}
}
