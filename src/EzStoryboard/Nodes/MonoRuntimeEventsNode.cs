/*
 * Turns lifecycle callbacks into storyboard events: each IMonoEventHandler method sends the node
 * event of the same name, so graph logic can hang off Update, Start and the others. The node keeps
 * no state and does no filtering. How often each event fires depends only on how often its handler
 * method is called.
 */
using EzStoryboard.Player;

namespace EzStoryboard.Nodes {
    [StoryNode("MonoBehaviour Events", "Runtime")]
    public sealed class MonoRuntimeEventsNode : StoryNode, IMonoEventHandler
    {
        [NodeMember("Update", true)]
        public NodeEvent update = new NodeEvent();

        [NodeMember("LateUpdate", false)]
        public NodeEvent lateUpdate = new NodeEvent();

        [NodeMember("FixedUpdate", false)]
        public NodeEvent fixedUpdate = new NodeEvent();

        [NodeMember("Start", false)]
        public NodeEvent start = new NodeEvent();

        [NodeMember("OnEnable", false)]
        public NodeEvent onEnable = new NodeEvent();

        [NodeMember("OnDisable", false)]
        public NodeEvent onDisable = new NodeEvent();

        public void Start()
        {
            start.Send();
        }

        public void Update()
        {
            update.Send();
        }

        public void LateUpdate()
        {
            lateUpdate.Send();
        }

        public void FixedUpdate()
        {
            fixedUpdate.Send();
        }

        public void OnEnable()
        {
            onEnable.Send();
        }

        public void OnDisable()
        {
            onDisable.Send();
        }
    }
}
