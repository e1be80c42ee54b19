/*
 * Raises the playerEvent delegate with the configured Event Name when triggered. With no
 * subscriber attached, the trigger does nothing.
 */
using System;

namespace EzStoryboard.Nodes
{
    [StoryNode("Player Event", "Player")]
    public sealed class PlayerEventNode : StoryNode
    {
        [NodeMember("Event Name", false)]
        public NodeProperty<string> name = new NodeProperty<string>("");

        private Action<string> playerEvent;

        [NodeMember("Send")]
        public void Send()
        {
            if (playerEvent != null)
            {
                playerEvent(name.GenericValue);
            }
        }
    }
}
