using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Extensions.Binders.ToolStripElement;

namespace Draridex.Commons.Extensions
{
	/// <summary>
	/// Stores one OpeningBinder per toolbar in its Tag; buttons are enabled again only on
	/// RefreshBindings.
	/// </summary>
	public static class ToolStripExtensions
	{
		public static void Bind(this ToolStrip target, IDataSelector dataSelector, ToolStripButton item, ICommand command)
		{
			OpeningBinder binder = (OpeningBinder)target.Tag;

			if (binder == null)
			{
				target.Tag = binder = new OpeningBinder(target, dataSelector);
				binder.Enable();
			}

			binder.AddCommand(item, command);
		}

		public static void RefreshBindings(this ToolStrip target)
		{
			((OpeningBinder)target.Tag).Refresh();
		}
	}
}
