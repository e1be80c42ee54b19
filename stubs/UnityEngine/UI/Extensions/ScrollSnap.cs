// Stand-in for Unity UI Extensions' ScrollSnap: a paged scroll view whose pages are its children;
// it keeps the current page (no scrolling is drawn).
namespace UnityEngine.UI.Extensions
{
	public class ScrollSnap : MonoBehaviour
	{
		int page;

		public int CurrentPage()
		{
			return page;
		}

		public void ChangePage(int page)
		{
			this.page = Mathf.Clamp(page, 0, Mathf.Max(0, transform.childCount - 1));
		}

		public void NextScreen()
		{
			ChangePage(page + 1);
		}
	}
}
