/*
 * Compares two bool inputs and branches: Do stores whether a equals b in both r and rs, then fires
 * e1 when they match and e2 otherwise.
 */
using EzStoryboard;

namespace EzStoryboard.Nodes
{
	[StoryNode("Bool分支", "Compare")]
	public sealed class CompareBoolNode : StoryNode
	{
		[NodeMember("A", true)]
		public NodeProperty<bool> a = new NodeProperty<bool>(false);

		[NodeMember("B", true)]
		public NodeProperty<bool> b = new NodeProperty<bool>(false);

		[NodeMember("结果")]
		public NodeResource<bool> r = new NodeResource<bool>(false);

        [NodeMember("结果")]
        public NodeProperty < bool > rs = new NodeProperty<bool>(false);
        [NodeMember("相等时", true)]
		public NodeEvent e1 = new NodeEvent();

		[NodeMember("不相等时", true)]
		public NodeEvent e2 = new NodeEvent();

		[NodeMember("Do", true)]
		public void doNode()
		{
			// Both outputs are set before either event fires, so nodes triggered by e1 or e2
			// already see the result; a=true, b=true gives true.
			rs.GenericValue =  r.GenericValue = (a.GenericValue == b.GenericValue);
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
