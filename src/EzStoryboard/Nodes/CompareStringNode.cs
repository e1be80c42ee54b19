/*
 * Checks two strings for equality, stores the result in both the resource and the property, then
 * fires either the equal or the not-equal event.
 */
using System;

namespace EzStoryboard.Nodes {
    [StoryNode("String分支", "Compare")]
    public sealed class CompareStringNode : StoryNode
    {
        [NodeMember("A")]
        public NodeProperty<string> a = new NodeProperty<string>("");

        [NodeMember("B")]
        public NodeProperty<string> b = new NodeProperty<string>("");

        [NodeMember("结果", false)]
        public NodeResource<bool> r = new NodeResource<bool>(false);

        [NodeMember("结果", false)]
        public NodeProperty<bool> rs = new NodeProperty<bool>(false);

        [NodeMember("相等时")]
        public NodeEvent e1 = new NodeEvent();

        [NodeMember("不相等时")]
        public NodeEvent e2 = new NodeEvent();

        [NodeMember("Do")]
        public void doNode()
        {
            // The comparison is ordinal and case-sensitive, so "Abc" and "abc" differ. Both
            // outputs are written before any event is sent, so listeners read the new result.
            rs.GenericValue = r.GenericValue = a.GenericValue.Equals(b.GenericValue);
            if (r.GenericValue)
            {
                e1.Send();
            }
            else
            {
                e2.Send();
            }
        }
    }
}
