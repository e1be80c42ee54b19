/*
 * Calls Unity's Invoke on the target MonoBehaviour, which finds the method by name and runs it
 * after the delay in seconds. The node has no completion event of its own.
 */
using UnityEngine;

namespace EzStoryboard.Nodes
{
    [StoryNode("Invoke", "MonoBehaviour")]
    public sealed class InvokeNode : StoryNode
    {
        [NodeMember("目标MonoBehaviour")]
        public NodeProperty<MonoBehaviour> monoBehaviour = new NodeProperty<MonoBehaviour>(null);

        [NodeMember("函数名", false)]
        public NodeProperty<string> name = new NodeProperty<string>("");

        [NodeMember("延时", false)]
        public NodeProperty<float> time = new NodeProperty<float>(0f);

        [NodeMember("Invoke")]
        public void Do()
        {
            monoBehaviour.GenericValue.Invoke(name.GenericValue, time.GenericValue);
        }
    }
}
