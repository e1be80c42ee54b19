/*
 * The base of every storyboard node and the parts a node is wired from. An action is a node method
 * the player binds by name; an event calls, in order, the actions linked to it. A property reads its
 * linked resource when it has one, else its own constant, and a write to a linked property reaches
 * that resource. A resource holds a value other nodes' properties read. Values crossing the untyped
 * side (constants from the file, a resource read by a property of another type) are converted to
 * the property's type, e.g. a double to a float.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace EzStoryboard
{
	public abstract class StoryNode
	{
		public delegate void ActionDelegate();

		public class NodeAction
		{
			private readonly ActionDelegate action;

			/// <summary>
			/// A null delegate (a method whose signature does not fit) makes an action that does nothing.
			/// </summary>
			public NodeAction(ActionDelegate action)
			{
				this.action = action;
			}

			public void Invoke()
			{
				if (action != null)
					action();
			}
		}

		public class NodeEvent
		{
			private readonly List<NodeAction> actions = new List<NodeAction>();

			public void Add(NodeAction action)
			{
				actions.Add(action);
			}

			/// <summary>
			/// Calls each linked action at once, in the order the links were added.
			/// </summary>
			public void Send()
			{
				foreach (NodeAction action in actions.ToArray())
					action.Invoke();
			}
		}

		public interface INodeProperty
		{
			object Value { set; }
			void SetSource(INodeResource source);
		}

		public interface INodeResource
		{
			object Value { get; set; }
		}

		public class NodeProperty<T> : INodeProperty
		{
			private T value;
			private INodeResource source;

			public NodeProperty(T value)
			{
				this.value = value;
			}

			public T GenericValue
			{
				get { return source != null ? ConvertTo<T>(source.Value) : value; }
				set
				{
					if (source != null)
						source.Value = value;
					else
						this.value = value;
				}
			}

			object INodeProperty.Value
			{
				set { this.value = ConvertTo<T>(value); }
			}

			public void SetSource(INodeResource source)
			{
				this.source = source;
			}

			public static implicit operator T(NodeProperty<T> property)
			{
				return property.GenericValue;
			}
		}

		public class NodeResource<T> : INodeResource
		{
			public NodeResource()
			{
			}

			public NodeResource(T value)
			{
				GenericValue = value;
			}

			public T GenericValue { get; set; }

			object INodeResource.Value
			{
				get { return GenericValue; }
				set { GenericValue = ConvertTo<T>(value); }
			}
		}

		private static T ConvertTo<T>(object value)
		{
			if (value == null)
				return default(T);
			if (value is T)
				return (T)value;
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}
	}
}
