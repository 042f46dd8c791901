/*
 * Enables toolbar buttons from their commands' CanExecute. State is set once when a command is
 * added and recomputed only when Refresh is called. Enable and Disable do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;

namespace Draridex.Commons.Extensions.Binders.ToolStripElement
{
	internal sealed class OpeningBinder: IBinder
	{
		private readonly ToolStrip strip;
		private readonly IDataSelector dataSelector;
		private readonly Dictionary<ToolStripButton, ICommand> commands;

		public OpeningBinder(ToolStrip strip, IDataSelector dataSelector)
		{
			this.strip = strip;
			this.dataSelector = dataSelector;

			commands = new Dictionary<ToolStripButton, ICommand>();
		}

		#region IBinder implementation

		public void Enable()
		{
		}

		public void Disable()
		{
		}

		#endregion

		public void Refresh()
		{
			object data = SelectData();

			// Only ToolStripButton items held directly in strip.Items are matched; other
			// registered buttons keep their Enabled value.
			var joinResult = strip.Items
				.OfType<ToolStripButton>()
				.Join(
					commands,
					button => button,
					entry => entry.Key,
					(button, entry) => new { button, Command = entry.Value });

			foreach (var joinItem in joinResult)
				joinItem.button.Enabled = joinItem.Command.CanExecute(data);
		}

		public void AddCommand(ToolStripButton item, ICommand command)
		{
			// Dictionary.Add throws if the same button is added twice.
			commands.Add(item, command);
			item.Click += (sender, args) => command.Execute(SelectData());
			// The click handler and this initial check each call SelectData separately, so they
			// may see different data.
			item.Enabled = command.CanExecute(SelectData());
		}

		private object SelectData()
		{
			return dataSelector != null ? dataSelector.SelectData() : null;
		}
	}
}
