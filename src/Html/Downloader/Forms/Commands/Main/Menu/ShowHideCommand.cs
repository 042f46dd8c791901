/*
 * Toggles a control's visibility and keeps a toolbar button's checked state matching it.
 */
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
	sealed class ShowHideCommand : CommandBase
	{
		readonly Control target;
		readonly ToolStripButton button;

		public ShowHideCommand(Form owner, Control target, ToolStripButton button)
			: base(owner)
		{
			this.target = target;
			this.button = button;
		}

		protected override bool OnCanExecute()
		{
			return true;
		}

		protected override void OnExecute()
		{
			// The state is read from the control, not the button, and the button then mirrors it,
			// so checked means shown.
			if (target.Visible)
			{
				target.Visible = false;
				this.button.Checked = false;
			}
			else
			{
				target.Visible = true;
				this.button.Checked = true;
			}
		}
	}
}
