// Stand-in for uGUI's Image, the part the page tiles use: the sprite it shows; nothing is drawn.
// (The rest of Image is with uGUI's other controls.)
namespace UnityEngine.UI
{
	public partial class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}
}
