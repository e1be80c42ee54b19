/*
 * Copies the Transform of gameObject into the transform output; no event fires.
 */
using EzStoryboard;
using UnityEngine;

namespace EzStoryboard.Nodes
{
	[StoryNode("Get Transform", "GameObject")]
	public sealed class GetTransformNode : StoryNode
	{
		[NodeMember("GameObject", true)]
		public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>((GameObject)null);

		[NodeMember("Transform", true)]
		public NodeResource<Transform> transform = new NodeResource<Transform>((Transform)null);

		[NodeMember("Get", true)]
		public void Get()
		{
			// gameObject must be set before Get is called, because its transform is read directly.
			transform.GenericValue = gameObject.GenericValue.transform;
		}
	}
}
