/*
 * Looks up a child of parent by name through Transform.Find, then either outputs it and fires
 * finished, or fires failed.
 */
using EzStoryboard;
using UnityEngine;

namespace EzStoryboard.Nodes
{
	[StoryNode("Find Child GameObject", "GameObject")]
	public sealed class FindChildGameObjectNode : StoryNode
	{
		[NodeMember("Finished", true)]
		public NodeEvent finished = new NodeEvent();

		[NodeMember("Failed", true)]
		public NodeEvent failed = new NodeEvent();

		[NodeMember("Parent GameObject", true)]
		public NodeProperty<GameObject> parent = new NodeProperty<GameObject>((GameObject)null);

		[NodeMember("GameObject Name", true)]
		public NodeProperty<string> name = new NodeProperty<string>("");

		[NodeMember("GameObject", true)]
		public NodeResource<GameObject> gameObject = new NodeResource<GameObject>((GameObject)null);

		[NodeMember("Do", true)]
		public void Do()
		{
			// A missing or destroyed parent skips the lookup, and Transform.Find treats a name
			// containing slashes as a path below parent. On failure gameObject keeps its previous
			// value.
			Transform transform = parent.GenericValue ? parent.GenericValue.transform.Find(name.GenericValue) : null;
			if ((bool)transform)
			{
				gameObject.GenericValue = transform.gameObject;
				finished.Send();
			}
			else
			{
				failed.Send();
			}
		}
	}
}
