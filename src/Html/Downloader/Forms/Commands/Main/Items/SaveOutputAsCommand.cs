/*
 * Saves one download's output under a file name the user picks, and leaves the writing to the
 * engine's download list.
 */
using System.Windows.Forms;
using Html.Downloader.Engine;
using MDownloader.Engine.Common;
using Draridex.Commons.Extensions.Commands;

namespace Html.Downloader.Forms.Commands.Main.Items
{
	sealed class SaveOutputAsCommand : CommandBase<DownloadEntry>
	{
		readonly IEngineService engine;

		public SaveOutputAsCommand(Form owner, IEngineService engine)
			: base(owner)
		{
			this.engine = engine;
		}

		protected override bool OnCanExecute(DownloadEntry[] context)
		{
			// Requires exactly one entry that has already received some bytes, so there is output
			// to save.
			return context.Length == 1 && context[0].Progress.Value.GetBytes() > 0;
		}

		protected override void OnExecute(DownloadEntry[] context)
		{
			using (SaveFileDialog sfd = new SaveFileDialog())
			{
				// The dialog starts with the entry's name as the suggested file name.
				sfd.FileName = context[0].Name;
				if (sfd.ShowDialog(this.owner) == DialogResult.OK)
				{
					engine.Downloads.SaveOutputAs(context[0], sfd.FileName);
				}
			}
		}
	}
}
