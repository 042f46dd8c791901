/*
 * Lets the user move one download's output to a folder picked in a folder browser, and hands that
 * entry and the chosen path to the engine's download list.
 */
using System.Windows.Forms;
using Html.Downloader.Engine;
using MDownloader.Engine.Common;
using MDownloader.Hostings;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Forms;

namespace Html.Downloader.Forms.Commands.Main.Items
{
	sealed class RelocateOutputCommand : CommandBase<DownloadEntry>
	{
		readonly IEngineService engine;

		public RelocateOutputCommand(Form owner, IEngineService engine)
			: base(owner)
		{
			this.engine = engine;
		}

		protected override bool OnCanExecute(DownloadEntry[] context)
		{
			// Only a single selection qualifies, because OnExecute acts on context[0] alone.
			return context.Length == 1;
		}

		protected override void OnExecute(DownloadEntry[] context)
		{
			using (FolderBrowserDialog fbd = new FolderBrowserDialog())
			{
				fbd.Description = "Select the folder you want to relocate the item to";
				// Cancelling the dialog leaves the entry where it was.
				if (fbd.ShowDialog(this.owner) == DialogResult.OK)
				{
					engine.Downloads.RelocateTo(context[0], fbd.SelectedPath);
				}
			}
		}
	}
}
