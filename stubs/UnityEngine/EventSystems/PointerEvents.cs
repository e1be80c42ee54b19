// Stand-in for uGUI's event data and handler interfaces (UnityEngine.EventSystems): what an input
// module hands to the components under the pointer.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	/// <summary>
	/// Unlike Unity's, which needs an EventSystem and has many more fields, this one takes no
	/// argument and holds only position and delta.
	/// </summary>
	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public bool IsPointerMoving() { return delta.x != 0f || delta.y != 0f; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
}
