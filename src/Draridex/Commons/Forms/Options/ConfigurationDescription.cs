/*
 * Root of an options tree that holds the top-level sections in insertion order. AddChild returns
 * its argument so calls can be chained, and GetChildren returns a copied array.
 */
using System.Collections.Generic;

namespace Draridex.Commons.Forms.Options
{
	public sealed class ConfigurationDescription
	{
		private List<SectionDescription> children = new List<SectionDescription>();

		public ConfigurationDescription()
		{
		}

		public Draridex.Commons.Forms.Options.SectionDescription AddChild(SectionDescription section)
		{
			this.children.Add(section);
			return section;
		}

		public Draridex.Commons.Forms.Options.SectionDescription[] GetChildren()
		{
			return this.children.ToArray();
		}
	}
}
