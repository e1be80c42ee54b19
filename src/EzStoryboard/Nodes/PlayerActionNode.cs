/*
 * Fires OnAction when an incoming action name exactly matches the configured Action Name. The
 * match is ordinal and case-sensitive, and any other name is ignored.
 */
namespace EzStoryboard.Nodes {
    [StoryNode("Player Action", "Player")]
    public sealed class PlayerActionNode : StoryNode
    {
        [NodeMember("OnAction")]
        public NodeEvent onAction = new NodeEvent();

        [NodeMember("Action Name", false)]
        public NodeProperty<string> name = new NodeProperty<string>("");

        private void OnAction(string name)
        {
            if (name.Equals(this.name.GenericValue))
            {
                onAction.Send();
            }
        }
    }
}
