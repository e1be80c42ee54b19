/*
 * Outputs the direct parent of gameObject and fires finished, or fires failed when there is none.
 */
using EzStoryboard;
using UnityEngine;

namespace EzStoryboard.Nodes
{
	[StoryNode("Get Parent GameObject", "GameObject")]
	public sealed class GetParentGameObjectNode : StoryNode
	{
		[NodeMember("Finished", true)]
		public NodeEvent finished = new NodeEvent();

		[NodeMember("Failed", true)]
		public NodeEvent failed = new NodeEvent();

		[NodeMember("GameObject", true)]
		public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>((GameObject)null);

		[NodeMember("Parent GameObject", true)]
		public NodeResource<GameObject> parent = new NodeResource<GameObject>((GameObject)null);

		[NodeMember("Do", true)]
		public void Do()
		{
			// failed covers both an unset input and a root object with no parent. The && skips the
			// parent check when gameObject is unset, and parent keeps its old value on failure.
			if ((bool)gameObject.GenericValue && (bool)gameObject.GenericValue.transform.parent)
			{
				parent.GenericValue = gameObject.GenericValue.transform.parent.gameObject;
				finished.Send();
			}
			else
			{
				failed.Send();
			}
		}
	}
}
