/*
 * A part of a UI controller that it finds by path (UIControllerBase.GetUI): shown and hidden through
 * its CanvasGroup (CustomUIBehaviour), opened and closed by switching its object on and off.
 */
namespace ObdaZa
{
	public class MsgUIBehaviour : CustomUIBehaviour
	{
		public void open()
		{
			gameObject.SetActive(true);
			show();
		}

		public void close()
		{
			hide();
			gameObject.SetActive(false);
		}
	}
}
