/*
 * Marks a storyboard node class with the name and category the editor lists it under.
 */
using System;

namespace EzStoryboard
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class StoryNodeAttribute : Attribute
	{
		public StoryNodeAttribute(string name, string category)
		{
			Name = name;
			Category = category;
		}

		public string Name { get; private set; }
		public string Category { get; private set; }
	}
}
