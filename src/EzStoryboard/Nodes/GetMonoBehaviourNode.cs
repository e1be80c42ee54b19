/*
 * Looks up a component by type name on a GameObject and, if it is a MonoBehaviour, exposes it
 * through the monoBehaviour resource.
 */
using UnityEngine;

namespace EzStoryboard.Nodes
{
    [StoryNode("GetMonoBehaviour", "MonoBehaviour")]
    public sealed class GetMonoBehaviourNode : StoryNode
    {
        [NodeMember("目标GameObject")]
        public NodeProperty<GameObject> gameObject = new NodeProperty < GameObject>(null);

        [NodeMember("MonoBehaviour Name", false)]
        public NodeProperty<string> name = new NodeProperty<string>("");

        [NodeMember("MonoBehaviour")]
        public NodeResource<MonoBehaviour> monoBehaviour = new NodeResource<MonoBehaviour>(null);

        [NodeMember("获取")]
        public void Do()
        {
            if (gameObject.GenericValue == null)
            {
                return;
            }
            // The string form of GetComponent gives null when no component of that name exists,
            // and the as cast gives null for anything that is not a MonoBehaviour. In both cases
            // the resource keeps its previous value.
            MonoBehaviour mb = gameObject.GenericValue.GetComponent(name.GenericValue) as MonoBehaviour;
            if (mb)
            {
                monoBehaviour.GenericValue = mb;
            }
        }
    }
}
