/*
 * Stores in c how many direct children the GameObject in p has; e.g. a parent with three children
 * and six grandchildren gives 3.
 */
using EzStoryboard;
using UnityEngine;

namespace EzStoryboard.Nodes
{
	[StoryNode("Get GameObject Child Count", "GameObject")]
	public sealed class GetGameObjectChildCountNode : StoryNode
	{
		[NodeMember("GameObject")]
		public NodeProperty<GameObject> p = new NodeProperty<GameObject>((GameObject)null);

		[NodeMember("Count", true)]
		public NodeResource<int> c = new NodeResource<int>(0);

		[NodeMember("Do", true)]
		public void Do()
		{
			c.GenericValue = p.GenericValue.transform.childCount;
		}
	}
}
