/*
 * Keeps the items of a menu strip's dropdowns in step with their commands, and fills submenus from
 * builders, each time a parent dropdown is about to open. AddCommand and AddBuilder record an item
 * and subscribe its owner item's DropDownOpening once. On opening, the dropdown's items are joined
 * with the recorded commands and each gets Enabled from CanExecute, then builder items get their
 * submenus built. Data comes from the optional data selector, or is null without one. Enable and
 * Disable do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;

namespace Draridex.Commons.Extensions.Binders.MainMenuStripElement
{
	internal sealed class OpeningBinder: IBinder
	{
		private readonly MenuStrip strip;
		private readonly IDataSelector dataSelector;
		private readonly Dictionary<ToolStripMenuItem, ICommand> commands;
		private readonly Dictionary<ToolStripMenuItem, ICommandBuilder<MenuStrip, ToolStripItem>> builders;
		/// <summary>
		/// Owners already subscribed to DropDownOpening, so adding several children under one owner
		/// attaches the handler only once.
		/// </summary>
		private readonly HashSet<ToolStripMenuItem> registered;
		/// <summary>
		/// Builder items whose submenu has been built at least once; a static builder is not run
		/// again after that.
		/// </summary>
		private readonly HashSet<ToolStripMenuItem> initialized;

		public OpeningBinder(MenuStrip strip, IDataSelector dataSelector)
		{
			this.strip = strip;
			this.dataSelector = dataSelector;

			commands = new Dictionary<ToolStripMenuItem, ICommand>();
			builders = new Dictionary<ToolStripMenuItem, ICommandBuilder<MenuStrip, ToolStripItem>>();
			registered = new HashSet<ToolStripMenuItem>();
			initialized = new HashSet<ToolStripMenuItem>();
		}

		#region IBinder implementation

		public void Enable()
		{
		}

		public void Disable()
		{
		}

		#endregion

		public void AddCommand(ToolStripMenuItem item, ICommand command)
		{
			// Direct cast, so an owner of another item type throws here; a top-level item has a
			// null owner and is never refreshed on opening.
			var parent = (ToolStripMenuItem)item.OwnerItem;
			if (parent != null)
				RegisterOwner(parent);

			// Dictionary.Add throws if the same item is added twice.
			commands.Add(item, command);
			// Data is selected again at click time, not reused from the last opening.
			item.Click += (sender, args) => command.Execute(SelectData());
		}

		public void AddBuilder(ToolStripMenuItem item, ICommandBuilder<MenuStrip, ToolStripItem> builder)
		{
			builders.Add(item, builder);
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

				// Subscribing the built item means its own later opening refreshes its children,
				// and the next line enables them right away.
				RegisterOwner(joinItem.Item);
				ProcessCommands(joinItem.Item.DropDownItems);

				// Example: a builder that returns null leaves zero children, so the item is
				// disabled even when IsAvailable is true.
				joinItem.Item.Enabled = joinItem.Builder.IsAvailable(data) && joinItem.Item.DropDownItems.Count > 0;
			}
		}

		private object SelectData()
		{
			return dataSelector != null ? dataSelector.SelectData() : null;
		}
	}
}
