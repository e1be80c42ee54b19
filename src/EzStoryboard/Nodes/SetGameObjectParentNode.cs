/*
 * Moves the target GameObject under a new parent when Do runs.
 */
using EzStoryboard;
using UnityEngine;

namespace EzStoryboard.Nodes
{
	[StoryNode("SetGameObjectParentNode", "GameObject")]
	public sealed class SetGameObjectParentNode : StoryNode
	{
		[NodeMember("Target Parent GameObject", true)]
		public NodeProperty<GameObject> parent = new NodeProperty<GameObject>((GameObject)null);

		[NodeMember("Target GameObject")]
		public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>((GameObject)null);

		[NodeMember("Do", true)]
		public void Do()
		{
			// Both objects must be set or nothing changes. SetParent with one argument keeps the
			// world position, so the local transform values are recomputed.
			if (gameObject.GenericValue != null && parent.GenericValue != null)
			{
				gameObject.GenericValue.transform.SetParent(parent.GenericValue.transform);
			}
		}
	}
}
