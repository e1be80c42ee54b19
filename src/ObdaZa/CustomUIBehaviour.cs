/*
 * Shows and hides a UI element through its required CanvasGroup, setting alpha to 0 or 1 and
 * toggling blocksRaycasts along with it. The blockedRaycast flag is first set in Awake and later
 * changed by blocksRaycasts and unBlocksRaycasts. It lets a visible element stay transparent to
 * raycasts: show restores alpha but leaves raycast blocking off while the flag is set.
 * ToggleVisiable drives two linked instances, on and off, as a pair. A UnityEvent relays rect size
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
namespace ObdaZa
{
	[RequireComponent (typeof(CanvasGroup))]
	public class CustomUIBehaviour:UIBehaviour
	{


		private CanvasGroup canvasGroup;


		[HideInInspector][SerializeField]public CustomUIBehaviour on;
		[HideInInspector][SerializeField]public CustomUIBehaviour off;

		public UnityEvent RectTransformDimensionsChange;
		[ContextMenu("SwitchVisiable")]
		public void SwitchVisiable(){

			var cg = GetComponent<CanvasGroup>();
			// The comparison is exact, so any alpha other than 0, such as 0.5, counts as visible
			// and gets hidden.
			if (cg.alpha == 0f) {
				cg.alpha = 1;
				cg.blocksRaycasts = true;
			} else {
				cg.alpha = 0;
				cg.blocksRaycasts = false;
			}

		}
		protected override void Awake ()
		{
			canvasGroup = GetComponent<CanvasGroup> ();
			// True when the group starts fully visible but does not catch raycasts; show keeps
			// that setup.
			blockedRaycast = canvasGroup.alpha == 1 & !canvasGroup.blocksRaycasts;
		}

		public void SwitchVisiable(bool visiable){
			
			var cg = GetComponent<CanvasGroup>();
			if (visiable) {
				cg.alpha = 1;
				cg.blocksRaycasts = true;
			} else {
				cg.alpha = 0;
				cg.blocksRaycasts = false;
			}
		
		}

		//仅限于控制两个状态的，之间的拍错操作
		public void ToggleVisiable(bool ison){
			// Both partners must be assigned; otherwise the call does nothing.
			if (on == null || off == null)
				return;

			if (ison) {
				on.show ();
				off.hide ();
			} else {
				on.hide ();
				off.show ();
			}
		}

		public virtual void hide(bool turnblockedRaycast = true){
			canvasGroup.alpha = 0;
			// Passing false hides the element but keeps its current raycast blocking.
			if(turnblockedRaycast)
			canvasGroup.blocksRaycasts = false;
		}

		public virtual void show(bool turnblockedRaycast = true){
			canvasGroup.alpha = 1;
			if (blockedRaycast) {
				return;
			}
			if(turnblockedRaycast)
			canvasGroup.blocksRaycasts = true;

		}
		bool blockedRaycast;
		public void blocksRaycasts(){
			canvasGroup.blocksRaycasts = true;
			blockedRaycast = false;
		}

		public void unBlocksRaycasts(){
			canvasGroup.blocksRaycasts = false;
			blockedRaycast = true;
		}

		public void enableInteract(){
			canvasGroup.interactable = true;
		}

		public void unableInteract(){
			canvasGroup.interactable = false;
		}


		protected override void OnDestroy ()
		{
		}

		protected override void OnRectTransformDimensionsChange ()
		{
			base.OnRectTransformDimensionsChange ();
			RectTransformDimensionsChange.Invoke ();
		}



	}
}
