/*
 * Offers two entry points on one target: Active turns the GameObject on and Deactive turns it off.
 */
using EzStoryboard;
using UnityEngine;

namespace EzStoryboard.Nodes
{
	[StoryNode("SetGameObjectActiveNode", "GameObject")]
	public sealed class SetGameObjectActiveNode : StoryNode
	{
		[NodeMember("Target GameObject", true)]
		public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>((GameObject)null);

		[NodeMember("Active", true)]
		public void Active()
		{
			// Both methods do nothing when no target is set, rather than throwing.
			if (gameObject.GenericValue != null)
			{
				gameObject.GenericValue.SetActive(value: true);
			}
		}

		[NodeMember("Deactive", true)]
		public void Deactive()
		{
			if (gameObject.GenericValue != null)
			{
				gameObject.GenericValue.SetActive(value: false);
			}
		}
	}
}
