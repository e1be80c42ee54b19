/*
 * Exposes the player's GameObject as a resource, filled in when the player initializes the node.
 * Before that the resource is null, and the play and stop callbacks do nothing.
 */
using UnityEngine;
using EzStoryboard.Player;

namespace EzStoryboard.Nodes {
    [StoryNode("Player GameObject", "Player")]
    public sealed class PlayerGameObjectNode : StoryNode, IPlayerEventHandler
    {
        [NodeMember("GameObject")]
        public NodeResource<GameObject> gameObject = new NodeResource<GameObject>(null);

        public void OnInitialized(EzStoryboardPlayer player)
        {
            gameObject.GenericValue = player.gameObject;
        }

        public void OnStoryboardPlay() { }

        public void OnStoryboardStop() { }
    }
}
