/*
 * Delivers a bool to a named method through Unity messaging, either on one GameObject or on it and
 * all its children, then fires Finished. DontRequireReceiver means a missing method is not an
 * error, and Finished still fires. With no live target, neither the message nor Finished goes out.
 */
using UnityEngine;

namespace EzStoryboard.Nodes {
    [StoryNode("Send Bool Message", "Message")]
    public sealed class SendBoolMessageNode : StoryNode
    {
        [NodeMember("Finished")]
        public NodeEvent finished = new NodeEvent();

        [NodeMember("GameObject")]
        public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>(null);

        [NodeMember("MethodName")]
        public NodeProperty<string> methodName = new NodeProperty<string>("");

        [NodeMember("Parameter")]
        public NodeProperty<bool> parameter = new NodeProperty<bool>(false);

        [NodeMember("Send")]
        public void Send()
        {
            // Unity's bool conversion also treats a destroyed GameObject as absent, so a destroyed
            // target skips both the message and Finished.
            if (gameObject.GenericValue)
            {
                gameObject.GenericValue.SendMessage(methodName.GenericValue, parameter.GenericValue, SendMessageOptions.DontRequireReceiver);
                finished.Send();
            }
        }

        [NodeMember("Broadcast")]
        public void Broadcast()
        {
            if (gameObject.GenericValue)
            {
                gameObject.GenericValue.BroadcastMessage(methodName.GenericValue, parameter.GenericValue, SendMessageOptions.DontRequireReceiver);
                finished.Send();
            }
        }
    }
}
