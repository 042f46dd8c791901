/*
 * Toggles a module window: one run shows it through the module manager and checks the menu item
 * and button, and the next run closes it.
 */
using System;
using System.Windows.Forms;
using Html.Downloader.Engine;
using MDownloader.Extensibility;
using MDownloader.Extensibility.Common;
using Draridex.Commons.Extensions.Commands;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
	sealed class ShowModuleCommand : CommandBase
	{
		readonly IModuleManager module;
		readonly ToolStripMenuItem item;
		readonly ToolStripButton button;
		Form form;

		public ShowModuleCommand(Form owner, IModuleManager module, ToolStripMenuItem item, ToolStripButton button)
			: base(owner)
		{
			this.module = module;
			this.item = item;
			this.button = button;
		}

		protected override bool OnCanExecute()
		{
			return true;
		}

		protected override void OnExecute()
		{
			if (form == null)
			{
				form = module.Show(owner);
				// Clearing form when the window is disposed lets the next run show a fresh window,
				// and it unchecks both controls however the window was closed.
				form.Disposed += delegate(object s, EventArgs args)
				{
					form = null;
					this.item.Checked = false;
					this.button.Checked = false;
				};

				item.Checked = true;
				button.Checked = true;
			}
			else
			{
				form?.Close();
			}
		}
	}
}
