/*
 * Joins two event paths: Finished fires once both A and B have arrived since the last Reset, in
 * either order. Repeated calls to the same input are ignored, so A, A, B fires Finished once.
 * Further calls do nothing until Reset clears both flags.
 */
namespace EzStoryboard.Nodes {
    [StoryNode("Wait All Finished", "Runtime")]
    public sealed class WaitAllFinishedNode : StoryNode
    {
        [NodeMember("Finished")]
        public NodeEvent onFinished = new NodeEvent();

        private bool aReceived = false;
        private bool bReceived = false;

        [NodeMember("A")]
        public void A()
        {
            if (aReceived)
            {
                return;
            }
            aReceived = true;

            if (aReceived && bReceived)
            {
                onFinished.Send();
            }
        }

        [NodeMember("B")]
        public void B()
        {
            if (bReceived)
            {
                return;
            }
            bReceived = true;

            if (aReceived && bReceived)
            {
                onFinished.Send();
            }
        }

        [NodeMember("Reset")]
        public void Reset()
        {
            aReceived = false;
            bReceived = false;
        }
    }
}
