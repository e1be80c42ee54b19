/*
 * Compares two ints and fires every branch event whose relation holds, not just one. Each call
 * sends exactly three events. For A=3 and B=5 it sends not-equal, less-than and less-or-equal, in
 * that order. For A equal to B it sends equal, greater-or-equal and less-or-equal.
 */
namespace EzStoryboard.Nodes {
	[StoryNode ("Int分支", "Compare")]
	public sealed class CompareIntNode : StoryNode {
		[NodeMember ("A")]
		public NodeProperty<int> a = new NodeProperty<int> (0);

		[NodeMember ("B")]
		public NodeProperty<int> b = new NodeProperty<int> (0);

		[NodeMember ("相等时")]
		public NodeEvent e1 = new NodeEvent ();

		[NodeMember ("不相等时")]
		public NodeEvent e2 = new NodeEvent ();

		[NodeMember ("大于时")]
		public NodeEvent e3 = new NodeEvent ();

		[NodeMember ("小于时")]
		public NodeEvent e4 = new NodeEvent ();

		[NodeMember ("大于等于时")]
		public NodeEvent e5 = new NodeEvent ();

		[NodeMember ("小于等于时")]
		public NodeEvent e6 = new NodeEvent ();

		[NodeMember ("Do")]
		public void doNode () {
			if (a.GenericValue == b.GenericValue) {
				e1.Send ();
			} else {
				e2.Send ();
			}

			if (a.GenericValue > b.GenericValue) {
				e3.Send ();
			}

			if (a.GenericValue < b.GenericValue) {
				e4.Send ();
			}

			if (a.GenericValue >= b.GenericValue) {
				e5.Send ();
			}

			if (a.GenericValue <= b.GenericValue) {
				e6.Send ();
			}
		}
	}	
}
