/*
 * Removes the selected uploads from the engine after the user confirms, but only when none of them
 * is currently working.
 */
using System.Windows.Forms;
using Html.Downloader.Engine;
using MDownloader.Engine.Common;
using Draridex.Commons.Extensions.Commands;

namespace Html.Downloader.Forms.Commands.Main.Items
{
	sealed class RemoveUploadCommand : CommandBase<UploadEntry>
	{
		readonly IEngineService engine;

		public RemoveUploadCommand(Form owner, IEngineService engine)
			: base(owner)
		{
			this.engine = engine;
		}

		protected override bool OnCanExecute(UploadEntry[] context)
		{
			// An empty selection disables the command, and one Working entry among several
			// disables it for the whole selection.
			if (context.Length == 0) return false;

			foreach (UploadEntry entry in context)
			{
				if (entry.Status == UploadStatus.Working)
				{
					return false;
				}
			}

			return true;
		}

		protected override void OnExecute(UploadEntry[] context)
		{
			bool confirm = DialogResult.Yes == MessageBox.Show(this.owner, "Are you sure you want to remove selected items?", owner.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			// Any answer other than Yes, including closing the box, stops here without removing
			// anything.
			if (!confirm) return;

			foreach (UploadEntry entry in context)
			{
				engine.Uploads.Remove(entry);
			}
		}
	}
}
