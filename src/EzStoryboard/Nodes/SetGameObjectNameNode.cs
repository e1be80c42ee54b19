/*
 * Renames the GameObject in p to the string in n when Do runs.
 */
using EzStoryboard;
using UnityEngine;

namespace EzStoryboard.Nodes
{
	[StoryNode("Set GameObject Name", "GameObject")]
	public sealed class SetGameObjectNameNode : StoryNode
	{
		[NodeMember("GameObject")]
		public NodeProperty<GameObject> p = new NodeProperty<GameObject>((GameObject)null);

		[NodeMember("Name", true)]
		public NodeProperty<string> n = new NodeProperty<string>("");

		[NodeMember("Do", true)]
		public void Do()
		{
			// Without a GameObject in p the call does nothing; an empty n sets an empty name.
			if (p.GenericValue != null)
			{
				p.GenericValue.name = n.GenericValue;
			}
		}
	}
}
