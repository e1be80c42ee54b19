/*
 * Removes the first component matching a type name from a GameObject. A missing target or an
 * unknown name leaves everything unchanged.
 */
using UnityEngine;

namespace EzStoryboard.Nodes
{
    [StoryNode("RemoveComponent", "MonoBehaviour")]
    public sealed class RemoveComponentNode : StoryNode
    {
        [NodeMember("目标GameObject")]
        public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>(null);

        [NodeMember("Component Name", false)]
        public NodeProperty<string> name = new NodeProperty<string>("");

        [NodeMember("移除")]
        public void Do()
        {
            if (gameObject.GenericValue == null)
            {
                return;
            }
            Component component = gameObject.GenericValue.GetComponent(name.GenericValue);
            if (component != null)
            {
                // Destroy is deferred until the end of the current frame, so the component is
                // still reachable right after this call.
                Object.Destroy(component);
            }
        }
    }
}
