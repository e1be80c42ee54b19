/*
 * Gets the UI Text component of gameObject into component.
 */
using EzStoryboard;
using UnityEngine;
using UnityEngine.UI;

namespace EzStoryboard.Nodes
{
	[StoryNode("Get UnityUI Text", "GetComponent")]
	public sealed class GetUnityUIText : StoryNode
	{
		[NodeMember("GameObject", true)]
		public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>((GameObject)null);

		[NodeMember("UnityUI Text", true)]
		public NodeResource<Text> component = new NodeResource<Text>((Text)null);

		[NodeMember("Get Component", true)]
		public void GetComponent()
		{
			// gameObject must be set before this runs; if the object has no Text component, the
			// result is null.
			component.GenericValue = gameObject.GenericValue.GetComponent<Text>();
		}
	}
}
