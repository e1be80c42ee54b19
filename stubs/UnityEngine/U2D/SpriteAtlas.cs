// Stand-in for UnityEngine.U2D.SpriteAtlas: only the type, which a callback's signature names.
namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
	}
}
