// Stand-in for UnityEngine.UI.Text: a label's text and colour, kept as data; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.black;
	}
}
