/*
 * Fetches a component from gameObject by its type name and stores it in component; no event fires.
 */
using EzStoryboard;
using UnityEngine;

namespace EzStoryboard.Nodes
{
	[StoryNode("Get Component", "GetComponent")]
	public sealed class GetComponentNode : StoryNode
	{
		[NodeMember("GameObject", true)]
		public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>((GameObject)null);

		[NodeMember("Component Name", true)]
		public NodeProperty<string> name = new NodeProperty<string>("");

		[NodeMember("Component", true)]
		public NodeResource<Component> component = new NodeResource<Component>((Component)null);

		[NodeMember("Get Component", true)]
		public void GetComponent()
		{
			// With no GameObject set, component keeps its previous value; a name that matches no
			// component gives null.
			if (gameObject.GenericValue == null)
			{
				return;
			}
			component.GenericValue = gameObject.GenericValue.GetComponent(name.GenericValue);
		}
	}
}
