using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Forms;
using Xunit;

namespace Tests.CommonsUi
{
	/// <summary>
	/// xUnit runs tests of one collection one at a time, so these UI tests never share the screen,
	/// focus or clipboard concurrently.
	/// </summary>
	[Collection("CommonsUi")]
	public class CommandBindingTests : IDisposable
	{
		private sealed class Take : CommandBase<string>
		{
			public readonly List<string[]> Runs = new List<string[]>();
			public Take(Form owner) : base(owner) { }
			/// <summary>
			/// An empty selection gives an empty context, which disables every item bound to this
			/// command.
			/// </summary>
			protected override bool OnCanExecute(string[] context) { return context.Length > 0; }
			protected override void OnExecute(string[] context) { Runs.Add(context); }
		}

		/// <summary>
		/// One item per selected row, each bound to the shared command without a selector.
		/// </summary>
		private sealed class PerRow : CommandBuilderBase<ContextMenuStrip, ToolStripItem, string>
		{
			private readonly ICommand command;
			public bool Fail;
			public PerRow(Form owner, ICommand command) : base(owner) { this.command = command; }
			protected override bool OnIsAvailable(string[] context) { return true; }
			protected override IEnumerable<ToolStripItem> OnBuild(string[] context, ContextMenuStrip owner)
			{
				// OnBuild is an iterator, so this throws on the first MoveNext, not when OnBuild
				// is called.
				if (Fail)
					throw new InvalidOperationException("no rows");
				foreach (var row in context)
				{
					var item = new ToolStripMenuItem(row) { Owner = owner };
					owner.Bind(item: item, command: command);
					yield return item;
				}
			}
		}

		private readonly Form form = new Form();
		private readonly FlickerlessListView list = new FlickerlessListView { Dock = DockStyle.Fill };
		private readonly ContextMenuStrip context = new ContextMenuStrip();
		private readonly ToolStripMenuItem contextTake = new ToolStripMenuItem("Take");
		private readonly ToolStripMenuItem contextRows = new ToolStripMenuItem("Rows");
		private readonly Take take;

		public CommandBindingTests()
		{
			take = new Take(form);
			list.Items.AddRange(new[] { new ListViewItem("a") { Tag = "a" }, new ListViewItem("b") { Tag = "b" } });
			context.Items.AddRange(new ToolStripItem[] { contextTake, contextRows });
			form.Controls.Add(list);
			// The form is shown so controls have handles and the menus can open.
			form.Show();
		}

		public void Dispose()
		{
			context.Dispose();
			form.Dispose();
		}

		/// <summary>
		/// Showing the menu raises its opening, where bindings re-evaluate; it need not stay open.
		/// </summary>
		private void OpenContext()
		{
			context.Show(list, Point.Empty);
			context.Close();
		}

		[Fact]
		public void CommandFollowsSelectionOnMenuToolbarAndContextMenu()
		{
			var menu = new MenuStrip();
			var edit = new ToolStripMenuItem("Edit");
			var menuTake = new ToolStripMenuItem("Take");
			edit.DropDownItems.Add(menuTake);
			menu.Items.Add(edit);
			var tools = new ToolStrip();
			var button = new ToolStripButton("Take");
			tools.Items.Add(button);
			form.Controls.AddRange(new Control[] { menu, tools });

			menu.Bind(list.ToSelector(), menuTake, take);
			tools.Bind(list.ToSelector(), button, take);
			context.Bind(list.ToSelector(), contextTake, take);
			context.Bind(list.ToSelector(), contextRows, new PerRow(form, take));

			// Menu items refresh when their drop-down opens.
			edit.ShowDropDown();
			edit.HideDropDown();
			OpenContext();
			Assert.False(menuTake.Enabled);
			Assert.False(button.Enabled);
			Assert.False(contextTake.Enabled);
			Assert.False(contextRows.Enabled);

			list.Items[1].Selected = true;
			// A toolbar has no drop-down to open, so its bindings are refreshed by hand.
			tools.RefreshBindings();
			edit.ShowDropDown();
			edit.HideDropDown();
			OpenContext();
			Assert.True(menuTake.Enabled);
			Assert.True(button.Enabled);
			Assert.True(contextTake.Enabled);
			// One item per selected row; only "b" is selected.
			Assert.Equal(new[] { "b" }, contextRows.DropDownItems.Cast<ToolStripItem>().Select(x => x.Text));

			menuTake.PerformClick();
			button.PerformClick();
			contextTake.PerformClick();
			contextRows.DropDownItems[0].PerformClick();
			// Four paths, each run with the selection ["b"].
			Assert.Equal(4, take.Runs.Count);
			Assert.All(take.Runs, run => Assert.Equal(new[] { "b" }, run));
		}

		[Fact]
		public void DefaultActionChecksTheCommandOnTheCurrentSelection()
		{
			context.Bind(list.ToSelector(), contextTake, take);
			// Item activation on the list runs contextTake's command.
			list.BindDefaultAction(contextTake);
			OpenContext();
			Assert.False(contextTake.Enabled);

			list.Items[0].Selected = true;
			// Calls the protected handler, as a double-click on the row would.
			Ui.Call(list, "OnItemActivate", EventArgs.Empty);
			Assert.Equal(new[] { "a" }, take.Runs.Single());
		}

		/// <summary>
		/// Needs the woven [ExceptionHandled]: the failing Build is reported and returns null.
		/// </summary>
		[Fact]
		public void FailingBuilderIsReportedAndLeavesItsSubmenuEmpty()
		{
			context.Bind(list.ToSelector(), contextRows, new PerRow(form, take) { Fail = true });
			list.Items[0].Selected = true;
			string shown = null;
			// The message box appears while the context menu opens; Ui.Answer reads it and closes
			// it.
			Ui.Answer(OpenContext, box =>
			{
				shown = Ui.MessageText(box);
				box.Close();
			});

			Assert.Equal("no rows", shown);
			Assert.False(contextRows.Enabled);
			Assert.Empty(contextRows.DropDownItems);
		}
	}
}
