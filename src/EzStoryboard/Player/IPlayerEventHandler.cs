/*
 * A node that the player tells when it has loaded the storyboard and when it plays and stops.
 */
namespace EzStoryboard.Player
{
	public interface IPlayerEventHandler
	{
		void OnInitialized(EzStoryboardPlayer player);
		void OnStoryboardPlay();
		void OnStoryboardStop();
	}
}
