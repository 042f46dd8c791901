using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;

namespace Draridex.Commons.Extensions.Binders.ContextMenuStripElement
{
	/// <summary>
	/// Enables the menu's items from the current selection each time the menu or one of its
	/// submenus opens, and fills builder submenus. Top-level items have no owner item, so the
	/// menu's own Opening event refreshes them.
	/// </summary>
	internal sealed class OpeningBinder: IBinder
	{
		private readonly ContextMenuStrip strip;
		private readonly IDataSelector dataSelector;
		private readonly Dictionary<ToolStripMenuItem, ICommand> commands;
		private readonly Dictionary<ToolStripMenuItem, ICommandBuilder<ContextMenuStrip, ToolStripItem>> builders;
		private readonly HashSet<ToolStripMenuItem> registered;
		private readonly HashSet<ToolStripMenuItem> initialized;

		public OpeningBinder(ContextMenuStrip strip, IDataSelector dataSelector)
		{
			this.strip = strip;
			this.dataSelector = dataSelector;

			commands = new Dictionary<ToolStripMenuItem, ICommand>();
			builders = new Dictionary<ToolStripMenuItem, ICommandBuilder<ContextMenuStrip, ToolStripItem>>();
			registered = new HashSet<ToolStripMenuItem>();
			initialized = new HashSet<ToolStripMenuItem>();
		}

		#region IBinder implementation

		public void Enable()
		{
			strip.Opening += OnStripOpening;
		}

		public void Disable()
		{
			strip.Opening -= OnStripOpening;
		}

		#endregion

		public void AddCommand(ToolStripMenuItem item, ICommand command)
		{
			RegisterParent(item);

			commands.Add(item, command);
			item.Click += (sender, args) => command.Execute(SelectData());
		}

		public void AddBuilder(ToolStripMenuItem item, ICommandBuilder<ContextMenuStrip, ToolStripItem> builder)
		{
			RegisterParent(item);

			builders.Add(item, builder);
		}

		/// <summary>
		/// Sets the top-level items' enabled state from the current selection, as opening does.
		/// </summary>
		public void Refresh()
		{
			ProcessCommands(strip.Items);
		}

		private void RegisterParent(ToolStripMenuItem item)
		{
			var parent = item.OwnerItem as ToolStripMenuItem;
			if (parent != null)
				RegisterOwner(parent);
		}

		private void RegisterOwner(ToolStripMenuItem owner)
		{
			if (!registered.Contains(owner))
			{
				owner.DropDownOpening += OnItemOpening;
				registered.Add(owner);
			}
		}

		private void OnStripOpening(object sender, CancelEventArgs e)
		{
			ProcessCommands(strip.Items);
			ProcessBuilders(strip.Items);
		}

		private void OnItemOpening(object sender, EventArgs e)
		{
			var item = (ToolStripMenuItem)sender;

			ProcessCommands(item.DropDownItems);
			ProcessBuilders(item.DropDownItems);
		}

		private void ProcessCommands(ToolStripItemCollection items)
		{
			object data = SelectData();

			var joinResult = items
				.OfType<ToolStripMenuItem>()
				.Join(
					commands,
					item => item,
					entry => entry.Key,
					(item, entry) => new { item, Command = entry.Value });

			foreach (var joinItem in joinResult.ToArray())
				joinItem.item.Enabled = joinItem.Command.CanExecute(data);
		}

		private void ProcessBuilders(ToolStripItemCollection items)
		{
			object data = SelectData();

			var joinResult = items
				.OfType<ToolStripMenuItem>()
				.Join(
					builders,
					item => item,
					entry => entry.Key,
					(item, entry) => new { item, entry })
				.Where(e => !e.entry.Value.IsStatic() || !initialized.Contains(e.entry.Key))
				.Select(e => new { Item = e.item, Builder = e.entry.Value });

			foreach (var joinItem in joinResult.ToArray())
			{
				if (!joinItem.Builder.IsStatic())
					joinItem.Item.DropDownItems.Clear();
				// A builder whose Build failed returns null; the submenu then stays empty.
				joinItem.Item.DropDownItems.AddRange(joinItem.Builder.Build(data, strip) ?? new ToolStripItem[0]);
				initialized.Add(joinItem.Item);

				RegisterOwner(joinItem.Item);
				ProcessCommands(joinItem.Item.DropDownItems);

				joinItem.Item.Enabled = joinItem.Builder.IsAvailable(data) && joinItem.Item.DropDownItems.Count > 0;
			}
		}

		private object SelectData()
		{
			return dataSelector != null ? dataSelector.SelectData() : null;
		}
	}
}
