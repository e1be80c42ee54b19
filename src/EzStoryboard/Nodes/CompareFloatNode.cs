/*
 * Compares two floats and fires every event whose relation holds, so a single Do call can fire up
 * to three events.
 */
using EzStoryboard;

namespace EzStoryboard.Nodes
{
	[StoryNode("Float分支", "Compare")]
	public sealed class CompareFloatNode : StoryNode
	{
		[NodeMember("A", true)]
		public NodeProperty<float> a = new NodeProperty<float>(0f);

		[NodeMember("B", true)]
		public NodeProperty<float> b = new NodeProperty<float>(0f);

		[NodeMember("相等时", true)]
		public NodeEvent e1 = new NodeEvent();

		[NodeMember("不相等时", true)]
		public NodeEvent e2 = new NodeEvent();

		[NodeMember("大于时", true)]
		public NodeEvent e3 = new NodeEvent();

		[NodeMember("小于时", true)]
		public NodeEvent e4 = new NodeEvent();

		[NodeMember("大于等于时", true)]
		public NodeEvent e5 = new NodeEvent();

		[NodeMember("小于等于时", true)]
		public NodeEvent e6 = new NodeEvent();

		[NodeMember("Do", true)]
		public void doNode()
		{
			// Equality is exact, with no tolerance. Example: a=2, b=2 fires e1, e5 and e6; a=3,
			// b=2 fires e2, e3 and e5; if either is NaN only e2 fires, since every ordered
			// comparison is then false.
			if (a.GenericValue == b.GenericValue)
			{
				e1.Send();
			}
			else
			{
				e2.Send();
			}
			if (a.GenericValue > b.GenericValue)
			{
				e3.Send();
			}
			if (a.GenericValue < b.GenericValue)
			{
				e4.Send();
			}
			if (a.GenericValue >= b.GenericValue)
			{
				e5.Send();
			}
			if (a.GenericValue <= b.GenericValue)
			{
				e6.Send();
			}
		}
	}
}
