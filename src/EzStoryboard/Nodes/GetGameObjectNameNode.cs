/*
 * Copies the name of the GameObject in p into n.
 */
using EzStoryboard;
using UnityEngine;

namespace EzStoryboard.Nodes
{
	[StoryNode("Get GameObject Name", "GameObject")]
	public sealed class GetGameObjectNameNode : StoryNode
	{
		[NodeMember("GameObject")]
		public NodeProperty<GameObject> p = new NodeProperty<GameObject>((GameObject)null);

		[NodeMember("Name", true)]
		public NodeResource<string> n = new NodeResource<string>("");

		[NodeMember("Do", true)]
		public void Do()
		{
			// p must hold a GameObject before Do runs, since its name is read without a check.
			n.GenericValue = p.GenericValue.name;
		}
	}
}
