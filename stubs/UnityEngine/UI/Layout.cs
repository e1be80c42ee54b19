// Stand-in for uGUI's scroll view and grid layout (ScrollRect, GridLayoutGroup) and the engine's
// TextAnchor and RectOffset, kept as data: the scroll position and the layout settings the app sets;
// nothing is laid out or drawn.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}

	public class RectOffset
	{
		public int left;
	}
}

namespace UnityEngine.UI
{
	public class ScrollRect : EventSystems.UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }

		public RectTransform content;
		public MovementType movementType = MovementType.Elastic;
		public float verticalNormalizedPosition { get; set; } = 1f;
		public Vector2 velocity { get; set; }

		public void StopMovement()
		{
			velocity = Vector2.zero;
		}
	}

	public class GridLayoutGroup : EventSystems.UIBehaviour
	{
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public TextAnchor childAlignment { get; set; }
		public RectOffset padding { get; set; } = new RectOffset();
	}
}
