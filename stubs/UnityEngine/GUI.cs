// Stand-in for Unity's immediate-mode GUI: nothing is drawn; a button reports the press the host
// sets for the next OnGUI pass.
namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>Set by the host: the text of the button the user presses; used up by that button.</summary>
		public static string Pressed;

		public static bool Button(Rect position, string text)
		{
			if (Pressed == null || Pressed != text) return false;
			Pressed = null;
			return true;
		}
	}
}
