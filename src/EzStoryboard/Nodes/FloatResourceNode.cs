/*
 * Holds one float, 0 by default, as a resource other nodes read.
 */
namespace EzStoryboard.Nodes
{
    [StoryNode("Float Value", "Resource")]
    public sealed class FloatResourceNode : StoryNode
    {
        [NodeMember("Value")]
        public NodeResource<float> resource = new NodeResource<float>(0f);
    }
}
