/*
 * Marks a node's action method, event, property or resource with the label the editor shows, and
 * whether its point is shown by default (optional points pass false).
 */
using System;

namespace EzStoryboard
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)]
	public sealed class NodeMemberAttribute : Attribute
	{
		public NodeMemberAttribute(string name, bool visible = true)
		{
			Name = name;
			Visible = visible;
		}

		public string Name { get; private set; }
		public bool Visible { get; private set; }
	}
}
