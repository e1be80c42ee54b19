/*
 * Integer version of the arithmetic node: each trigger combines A and B with one operator and
 * stores the answer in result.
 */
using System;

namespace EzStoryboard.Nodes {
	[StoryNode ("Int数学计算", "Math")]
	public sealed class IntMathNode : StoryNode {
		[NodeMember ("A")]
		public NodeProperty<int> f1 = new NodeProperty<int> (0);

		[NodeMember ("B")]
		public NodeProperty<int> f2 = new NodeProperty<int> (0);

		[NodeMember ("result")]
		public NodeProperty<int> result = new NodeProperty<int>(0);

		[NodeMember ("+")]
		public void m1 () {
			result.GenericValue = f1.GenericValue + f2.GenericValue;
		}

		[NodeMember ("-")]
		public void m2 () {
			result.GenericValue = f1.GenericValue - f2.GenericValue;
		}

		[NodeMember ("*")]
		public void m3 () {
			result.GenericValue = f1.GenericValue * f2.GenericValue;
		}

		[NodeMember ("/")]
		public void m4 () {
			// A zero divisor writes 0. Otherwise division truncates toward zero, so 7/2 gives 3
			// and -7/2 gives -3.
			if (f2.GenericValue == 0) {
				result.GenericValue = 0;
				return;
			}
			result.GenericValue = f1.GenericValue / f2.GenericValue;
		}
	}
}
