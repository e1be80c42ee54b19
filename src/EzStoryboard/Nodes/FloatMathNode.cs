/*
 * Applies one arithmetic operator to A and B per trigger and writes the answer to result. Result
 * keeps its last value until another trigger runs.
 */
using System;

namespace EzStoryboard.Nodes {
	[StoryNode ("Float数学计算", "Math")]
	public sealed class FloatMathNode : StoryNode {
		[NodeMember ("A")]
		public NodeProperty<float> f1 = new NodeProperty<float> (0f);

		[NodeMember ("B")]
		public NodeProperty<float> f2 = new NodeProperty<float> (0f);

		[NodeMember ("result")]
		public NodeProperty<float> result = new NodeProperty<float>(0f);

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
			// Division by zero writes 0 rather than infinity or NaN, so 5/0 gives 0.
			if (f2.GenericValue == 0f) {
				result.GenericValue = 0f;
				return;
			}
			result.GenericValue = f1.GenericValue / f2.GenericValue;
		}
	}
}
