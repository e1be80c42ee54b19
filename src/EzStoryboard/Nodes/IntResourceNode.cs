/*
 * Holds one int, 0 by default, as a resource other nodes read.
 */
namespace EzStoryboard.Nodes
{
    [StoryNode("Int Value", "Resource")]
    public sealed class IntResourceNode : StoryNode
    {
        [NodeMember("Value")]
        public NodeResource<int> resource = new NodeResource<int>(0);
    }
}
