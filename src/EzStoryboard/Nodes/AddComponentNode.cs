/*
 * Adds a component to a GameObject by resolving its type from a name string and publishes the new
 * component through the component resource. Without a target nothing happens. If the type name
 * does not resolve, the resource keeps its earlier value.
 */
using UnityEngine;

namespace EzStoryboard.Nodes
{
    [StoryNode("AddComponent", "MonoBehaviour")]
    public sealed class AddComponentNode : StoryNode
    {
        [NodeMember("目标GameObject")]
        public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>(null);

        [NodeMember("Component FullName")]
        public NodeProperty<string> name = new NodeProperty<string>("");

        [NodeMember("Component")]
        public NodeResource<Component> component = new NodeResource<Component>(null);

        [NodeMember("添加")]
        public void Do()
        {
            if (gameObject.GenericValue == null)
            {
                return;
            }
            // Type.GetType returns null for a name it cannot resolve. Types outside the calling
            // assembly and mscorlib need an assembly-qualified name.
            var componentType = System.Type.GetType(name.GenericValue);
            if (componentType != null)
            {
                component.GenericValue = gameObject.GenericValue.AddComponent(componentType);
            }
        }
    }
}
