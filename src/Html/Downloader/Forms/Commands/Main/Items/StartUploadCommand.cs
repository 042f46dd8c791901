using System.Windows.Forms;
using Html.Downloader.Engine;
using MDownloader.Engine.Common;
using Draridex.Commons.Extensions.Commands;

namespace Html.Downloader.Forms.Commands.Main.Items
{
	sealed class StartUploadCommand : CommandBase<UploadEntry>
	{
		readonly IEngineService engine;

		public StartUploadCommand(Form owner, IEngineService engine)
			: base(owner)
		{
			this.engine = engine;
		}

		/// <summary>
		/// Every selected upload must be Stopped (the engine has no Ready state). A single upload in any other state
		/// disables the command.
		/// </summary>
		protected override bool OnCanExecute(UploadEntry[] context)
		{
			if (context.Length == 0) return false;

			foreach (UploadEntry entry in context)
			{
				if (entry.Status != UploadStatus.Stopped)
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
				engine.Uploads.Start(entry);
			}
		}
	}
}
