/*
 * Forwards the player's play and stop notifications as OnPlay and OnStop events. Initialization is
 * ignored, so this node sends nothing until playback starts or stops.
 */
using EzStoryboard.Player;

namespace EzStoryboard.Nodes {
    [StoryNode("Storyboard Events", "Runtime")]
    public sealed class StoryboardEventsNode : StoryNode, IPlayerEventHandler
    {
        [NodeMember("OnPlay")]
        public NodeEvent onPlay = new NodeEvent();

        [NodeMember("OnStop")]
        public NodeEvent onStop = new NodeEvent();

        public void OnInitialized(EzStoryboardPlayer player) { }

        public void OnStoryboardPlay()
        {
            onPlay.Send();
        }

        public void OnStoryboardStop()
        {
            onStop.Send();
        }
    }
}
