/*
 * Enables stopping only when each selected upload is Working or Queued, then asks the engine's
 * upload list to stop each entry in array order.
 */
using System.Windows.Forms;
using Html.Downloader.Engine;
using MDownloader.Engine.Common;
using Draridex.Commons.Extensions.Commands;

namespace Html.Downloader.Forms.Commands.Main.Items
{
	sealed class StopUploadCommand : CommandBase<UploadEntry>
	{
		readonly IEngineService engine;

		public StopUploadCommand(Form owner, IEngineService engine)
			: base(owner)
		{
			this.engine = engine;
		}

		protected override bool OnCanExecute(UploadEntry[] context)
		{
			// Without this check an empty selection would pass the loop below and enable the
			// command.
			if (context.Length == 0) return false;

			foreach (UploadEntry entry in context)
			{
				// Stopping applies only to Working or Waiting uploads. Any other status among the
				// selection disables the command.
				if (entry.Status != UploadStatus.Working && entry.Status != UploadStatus.Queued)
				{
					return false;
				}
			}

			return true;
		}

		protected override void OnExecute(UploadEntry[] context)
		{
			foreach (UploadEntry entry in context)
			{
				engine.Uploads.Stop(entry);
			}
		}
	}
}
