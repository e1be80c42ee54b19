// Stand-in for UnityEngine.RectTransform: a UI element's anchors, pivot, size and position as data.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public enum Edge { Left, Right, Top, Bottom }

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Rect rect
		{
			get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}

		/// <summary>Gives the element that size along the axis, its anchors kept.</summary>
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			var parentRect = parent as RectTransform;
			int i = (int)axis;
			float parentSize = parentRect == null ? 0f : (i == 0 ? parentRect.rect.width : parentRect.rect.height);
			var delta = sizeDelta;
			delta[i] = size - parentSize * (anchorMax[i] - anchorMin[i]);
			sizeDelta = delta;
		}

		/// <summary>Anchors the element to a parent's edge, inset from it by inset, with that size across the edge.</summary>
		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
			bool end = edge == Edge.Top || edge == Edge.Right;
			Vector2 min = anchorMin, max = anchorMax, delta = sizeDelta, position = anchoredPosition;
			min[i] = max[i] = end ? 1f : 0f;
			delta[i] = size;
			position[i] = end ? -inset - size * (1f - pivot[i]) : inset + size * pivot[i];
			anchorMin = min;
			anchorMax = max;
			sizeDelta = delta;
			anchoredPosition = position;
		}
	}
}
