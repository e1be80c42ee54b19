/*
 * Sets the position, rotation and scale of the target GameObject from nine float inputs in one Do
 * call. Two flags choose local or world space for position and rotation, while scale is always
 * applied as localScale. With the default inputs, the object is reset to its parent's origin with
 * no rotation and unit scale.
 */
using EzStoryboard;
using UnityEngine;

namespace EzStoryboard.Nodes
{
	[StoryNode("SetTransformNode", "GameObject")]
	public sealed class SetTransformNode : StoryNode
	{
		[NodeMember("px", true)]
		public NodeProperty<float> px = new NodeProperty<float>(0f);

		[NodeMember("py", true)]
		public NodeProperty<float> py = new NodeProperty<float>(0f);

		[NodeMember("pz", true)]
		public NodeProperty<float> pz = new NodeProperty<float>(0f);

		[NodeMember("rx", true)]
		public NodeProperty<float> rx = new NodeProperty<float>(0f);

		[NodeMember("ry", true)]
		public NodeProperty<float> ry = new NodeProperty<float>(0f);

		[NodeMember("rz", true)]
		public NodeProperty<float> rz = new NodeProperty<float>(0f);

		/// <summary>
		/// Scale inputs default to 1 rather than 0, so leaving them unset keeps the object at unit
		/// size.
		/// </summary>
		[NodeMember("sx", true)]
		public NodeProperty<float> sx = new NodeProperty<float>(1f);

		[NodeMember("sy", true)]
		public NodeProperty<float> sy = new NodeProperty<float>(1f);

		[NodeMember("sz", true)]
		public NodeProperty<float> sz = new NodeProperty<float>(1f);

		[NodeMember("localPosition", true)]
		public NodeProperty<bool> localPosition = new NodeProperty<bool>(true);

		[NodeMember("localRoatation", true)]
		public NodeProperty<bool> localRoatation = new NodeProperty<bool>(true);

		[NodeMember("Target GameObject", true)]
		public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>((GameObject)null);

		[NodeMember("Do", true)]
		public void Do()
		{
			// A missing or destroyed target makes Do do nothing.
			if ((bool)gameObject.GenericValue)
			{
				Vector3 position = new Vector3(px.GenericValue, py.GenericValue, pz.GenericValue);
				// Angles are Euler degrees; e.g. ry=90 turns the object a quarter turn about Y.
				Quaternion rotation = Quaternion.Euler(new Vector3(rx.GenericValue, ry.GenericValue, rz.GenericValue));
				Vector3 localScale = new Vector3(sx.GenericValue, sy.GenericValue, sz.GenericValue);
				if (localPosition.GenericValue)
				{
					gameObject.GenericValue.transform.localPosition = position;
				}
				else
				{
					gameObject.GenericValue.transform.position = position;
				}
				if (localRoatation.GenericValue)
				{
					gameObject.GenericValue.transform.localRotation = rotation;
				}
				else
				{
					gameObject.GenericValue.transform.rotation = rotation;
				}
				// All three parts are always written, so every input must be filled even when only
				// one part should change.
				gameObject.GenericValue.transform.localScale = localScale;
			}
		}
	}
}
