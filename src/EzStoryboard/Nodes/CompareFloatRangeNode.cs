/*
 * Tests a float x against the span between A and B and fires events for where x falls, with one
 * trigger for each choice of open or closed ends. Every trigger first orders A and B into min and
 * max, so swapping them changes nothing. It then sends In or Out before any edge events. Left and
 * Right mean x sits on an end, Center means strictly inside, and OutLeft and OutRight mean beyond
 * an end.
 */
namespace EzStoryboard.Nodes {
	[StoryNode ("Float边界检测", "Compare")]
	public sealed class CompareFloatRangeNode : StoryNode {
		[NodeMember ("x")]
		public NodeProperty<float> x = new NodeProperty<float> (0f);

		[NodeMember ("A")]
		public NodeProperty<float> a = new NodeProperty<float> (0f);

        [NodeMember("B")]
		public NodeProperty<float> b = new NodeProperty<float> (0f);

		[NodeMember ("Left")]
		public NodeEvent e1 = new NodeEvent ();

		[NodeMember ("Right")]
		public NodeEvent e2 = new NodeEvent ();

		[NodeMember ("Center")]
		public NodeEvent e3 = new NodeEvent ();

		[NodeMember ("OutLeft")]
		public NodeEvent e4 = new NodeEvent ();

		[NodeMember ("OutRight")]
		public NodeEvent e5 = new NodeEvent ();

		[NodeMember ("In")]
		public NodeEvent e6 = new NodeEvent ();

		[NodeMember ("Out")]
		public NodeEvent e7 = new NodeEvent ();

		[NodeMember ("[min,max]")]
		public void c1 () {
			float min = a.GenericValue < b.GenericValue ? a.GenericValue : b.GenericValue;
			float max = a.GenericValue > b.GenericValue ? a.GenericValue : b.GenericValue;
			// A NaN x fails every comparison, so here it sends only Out.
			if (x.GenericValue >= min && x.GenericValue <= max) {
				e6.Send();
				if (x.GenericValue == min) {
					e1.Send ();
				}
				if (x.GenericValue == max) {
					e2.Send ();
				}
				if (x.GenericValue != min && x.GenericValue != max) {
					e3.Send ();
				}
			} else {
				e7.Send();
				if (x.GenericValue < min) {
					e4.Send ();
				}
				if (x.GenericValue > max) {
					e5.Send ();
				}
			}
		}

		[NodeMember ("(min,max)")]
		public void c2 () {
			float min = a.GenericValue < b.GenericValue ? a.GenericValue : b.GenericValue;
			float max = a.GenericValue > b.GenericValue ? a.GenericValue : b.GenericValue;
			if (x.GenericValue > min && x.GenericValue < max) {
				e6.Send();
				e3.Send ();
			} else {
				e7.Send();
				if (x.GenericValue == min) {
					e1.Send ();
				}
				if (x.GenericValue == max) {
					e2.Send ();
				}
				if (x.GenericValue <= min) {
					e4.Send ();
				}
				if (x.GenericValue >= max) {
					e5.Send ();
				}
			}
		}

		[NodeMember ("[min,max)")]
		public void c3 () {
			float min = a.GenericValue < b.GenericValue ? a.GenericValue : b.GenericValue;
			float max = a.GenericValue > b.GenericValue ? a.GenericValue : b.GenericValue;
			if (x.GenericValue >= min && x.GenericValue < max) {
				e6.Send();
				if (x.GenericValue == min) {
					e1.Send ();
				}
				if (x.GenericValue != min && x.GenericValue != max) {
					e3.Send ();
				}
			} else {
				e7.Send();
				if (x.GenericValue == max) {
					e2.Send ();
				}
				if (x.GenericValue < min) {
					e4.Send ();
				}
				if (x.GenericValue >= max) {
					e5.Send ();
				}
			}
		}

		[NodeMember ("(min,max]")]
		public void c4 () {
			float min = a.GenericValue < b.GenericValue ? a.GenericValue : b.GenericValue;
			float max = a.GenericValue > b.GenericValue ? a.GenericValue : b.GenericValue;
			if (x.GenericValue > min && x.GenericValue <= max) {
				e6.Send();
				if (x.GenericValue == max) {
					e2.Send ();
				}
				if (x.GenericValue != min && x.GenericValue != max) {
					e3.Send ();
				}
			} else {
				e7.Send();
				if (x.GenericValue == min) {
					e1.Send ();
				}
				if (x.GenericValue <= min) {
					e4.Send ();
				}
				if (x.GenericValue > max) {
					e5.Send ();
				}
			}
		}
	}	
}
