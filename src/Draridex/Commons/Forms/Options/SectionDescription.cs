/*
 * Describes one node of an options tree: a code, a name, the WinForms control that displays it and
 * a collapsed flag that callers set. Child sections nest the same way as at the root, kept in
 * insertion order, and AddChild returns its argument.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Draridex.Commons.Forms.Options
{
	public sealed class SectionDescription
	{
		private readonly string code;
		private readonly string name;
		private readonly Control control;
		private bool collapsed;
		private readonly List<SectionDescription> children = new List<SectionDescription>();

		public SectionDescription(string code, string name, Control control)
		{
			this.code = code;
			this.name = name;
			this.control = control;
		}

		public string Code
		{
			get
			{ return this.code;
			}
		}

		public string Name
		{
			get
			{ return this.name;
			}
		}

		public Control Control
		{
			get
			{ return this.control;
			}
		}

		public bool IsCollapsed
		{
			get { return this.collapsed;
			}
			set
			{
				this.collapsed = value;
			}
		}

		public Draridex.Commons.Forms.Options.SectionDescription AddChild(SectionDescription section)
		{
			this.children.Add(section);
			return section;
		}
		public Draridex.Commons.Forms.Options.SectionDescription[] GetChildren()
		{
			// ToArray copies the list, so changing the returned array leaves this section's
			// children unchanged.
			return this.children.ToArray();
		}
	}
}
