/*
 * Holds a single bool, false by default, as a resource other nodes read.
 */
namespace EzStoryboard.Nodes
{
    [StoryNode("Bool Value", "Resource")]
    public sealed class BoolResourceNode : StoryNode
    {
        [NodeMember("Value")]
        public NodeResource<bool> resource = new NodeResource<bool>(false);
    }
}
