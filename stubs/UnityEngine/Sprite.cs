// Stand-in for UnityEngine.Sprite: a rectangle of a texture with its pivot, as data; nothing is drawn.
namespace UnityEngine
{
	public sealed partial class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		/// <summary>A sprite of the texture's rectangle; the pivot is given as a fraction of the rectangle, kept in pixels.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture.name };
		}
	}
}
