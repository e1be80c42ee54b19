/*
 * Holds one string, empty by default, as a resource other nodes read.
 */
namespace EzStoryboard.Nodes
{
    [StoryNode("String Value", "Resource")]
    public sealed class StringResourceNode : StoryNode
    {
        [NodeMember("Value")]
        public NodeResource<string> resource = new NodeResource<string>("");
    }
}
