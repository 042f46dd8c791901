using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Extensions.Binders.MainMenuStripElement;

namespace Draridex.Commons.Extensions
{
	/// <summary>
	/// Stores one OpeningBinder per menu in its Tag, as ContextMenuStripExtensions does.
	/// </summary>
	public static class MenuStripExtensions
	{
		public static void Bind(this MenuStrip target, IDataSelector dataSelector, ToolStripMenuItem item, ICommand command)
		{
			GetBinder(target, dataSelector).AddCommand(item, command);
		}

		public static void Bind(this MenuStrip target, IDataSelector dataSelector, ToolStripMenuItem item, ICommandBuilder<MenuStrip, ToolStripItem> builder)
		{
			GetBinder(target, dataSelector).AddBuilder(item, builder);
		}

		private static OpeningBinder GetBinder(MenuStrip target, IDataSelector dataSelector)
		{
			// The first call creates and enables the binder with its data selector; later calls
			// reuse it and ignore the selector they pass. The cast throws if Tag holds anything
			// else.
			OpeningBinder binder = (OpeningBinder)target.Tag;

			if (binder == null)
			{
				target.Tag = binder = new OpeningBinder(target, dataSelector);
				binder.Enable();
			}

			return binder;
		}
	}
}
