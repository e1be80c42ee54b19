/*
 * The base of the panels and dialogs: a UI controller whose CanvasGroup shows it (open) or hides it
 * and lets touches through (close). A panel stays active while closed, so it keeps hearing the bus.
 */
using UnityEngine;

namespace ObdaZa
{
	[RequireComponent(typeof(CanvasGroup))]
	public class PanelUIBehaviour : UIControllerBase
	{
		public virtual void open(bool turnblockedRaycast = true)
		{
			var group = GetComponent<CanvasGroup>();
			group.alpha = 1;
			if (turnblockedRaycast)
				group.blocksRaycasts = true;
		}

		public virtual void close(bool turnblockedRaycast = true)
		{
			var group = GetComponent<CanvasGroup>();
			group.alpha = 0;
			if (turnblockedRaycast)
				group.blocksRaycasts = false;
		}
	}
}
