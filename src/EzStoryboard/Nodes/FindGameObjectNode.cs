/*
 * Finds a GameObject in the scene by name with GameObject.Find, then outputs it and fires finished
 * on success, or fires failed otherwise.
 */
using EzStoryboard;
using UnityEngine;

namespace EzStoryboard.Nodes
{
	[StoryNode("Find GameObject", "GameObject")]
	public sealed class FindGameObjectNode : StoryNode
	{
		[NodeMember("Finished", true)]
		public NodeEvent finished = new NodeEvent();

		[NodeMember("Failed", true)]
		public NodeEvent failed = new NodeEvent();

		[NodeMember("GameObject Name")]
		public NodeProperty<string> name = new NodeProperty<string>("");

		[NodeMember("GameObject", true)]
		public NodeResource<GameObject> gameObject = new NodeResource<GameObject>((GameObject)null);

		[NodeMember("Do", true)]
		public void Do()
		{
			GameObject val = GameObject.Find(name.GenericValue);
			// GameObject.Find returns only active objects, so an inactive object also leads to
			// failed, and gameObject then keeps its old value.
			if ((bool)val)
			{
				gameObject.GenericValue = val;
				finished.Send();
			}
			else
			{
				failed.Send();
			}
		}
	}
}
