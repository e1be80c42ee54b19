// Stand-in for DOTween (DG.Tweening), the tweening plug-in: its tweens are added where the app calls them.
namespace DG.Tweening
{
	public static class DOTween
	{
	}
}
