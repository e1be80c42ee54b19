namespace EzStoryboard.Nodes {
    [StoryNode("Wait All Finished", "Runtime")]
    public sealed class WaitAllFinishedNode : StoryNode
    {
        [NodeMember("Finished")]
        public NodeEvent onFinished = new NodeEvent();

        private bool a = false;
        private bool b = false;

        [NodeMember("A")]
        public void A()
        {
            if (a)
            {
                return;
            }
            a = true;

            if (a && b)
            {
                onFinished.Send();
            }
        }

        [NodeMember("B")]
        public void B()
        {
            if (b)
            {
                return;
            }
            b = true;

            if (a && b)
            {
                onFinished.Send();
            }
        }

        [NodeMember("Reset")]
        public void Reset()
        {
            a = false;
            b = false;
        }
    }
}
