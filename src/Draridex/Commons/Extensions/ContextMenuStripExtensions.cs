/*
 * Attaches commands and builders to a context menu through one OpeningBinder kept in the menu's
 * Tag. The first Bind call creates and enables it, and later calls add to the same binder.
 */
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Extensions.Binders.ContextMenuStripElement;

namespace Draridex.Commons.Extensions
{
	public static class ContextMenuStripExtensions
	{
		public static void Bind(this ContextMenuStrip target, IDataSelector dataSelector, ToolStripMenuItem item, ICommand command)
		{
			// Throws if Tag already holds something other than an OpeningBinder.
			OpeningBinder binder = (OpeningBinder)target.Tag;

			if (binder == null)
			{
				// Only the call that creates the binder supplies its data selector. Selectors
				// passed in later calls are ignored.
				target.Tag = binder = new OpeningBinder(target, dataSelector);
                binder.Enable();
			}

			binder.AddCommand(item, command);
		}

		/// <summary>
		/// Binds without a data selector of its own; the menu's first binding supplies it.
		/// </summary>
		public static void Bind(this ContextMenuStrip target, ToolStripMenuItem item, ICommand command)
		{
			target.Bind(null, item, command);
		}

        public static void Bind(this ContextMenuStrip target, IDataSelector dataSelector, ToolStripMenuItem item, ICommandBuilder<ContextMenuStrip,ToolStripItem> builder)
        {
            OpeningBinder binder = (OpeningBinder)target.Tag;

            if (binder == null)
            {
                target.Tag = binder = new OpeningBinder(target, dataSelector);
                binder.Enable();
            }

            binder.AddBuilder(item, builder);
        }
	}
}
