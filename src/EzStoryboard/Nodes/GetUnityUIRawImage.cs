/*
 * Gets the RawImage component of gameObject into component so later nodes can use it.
 */
using EzStoryboard;
using UnityEngine;
using UnityEngine.UI;

namespace EzStoryboard.Nodes
{
	[StoryNode("Get UnityUI RawImage", "GetComponent")]
	public sealed class GetUnityUIRawImage : StoryNode
	{
		[NodeMember("GameObject", true)]
		public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>((GameObject)null);

		[NodeMember("UnityUI RayImage", true)]
		public NodeResource<RawImage> component = new NodeResource<RawImage>((RawImage)null);

		[NodeMember("Get Component", true)]
		public void GetComponent()
		{
			// gameObject must be set first; a GameObject without a RawImage yields null.
			component.GenericValue = gameObject.GenericValue.GetComponent<RawImage>();
		}
	}
}
