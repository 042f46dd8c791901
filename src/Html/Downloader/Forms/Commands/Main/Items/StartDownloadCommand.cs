/*
 * Restarts the selected download entries when each one is stopped, finished or failed and still
 * has a working resource. If a finished entry's file already exists on disk, it warns first.
 */
using Html.Downloader.Engine;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class StartDownloadCommand: CommandBase<DownloadEntry>
    {
        private readonly IEngineService engine;

        public StartDownloadCommand(Form owner, IEngineService engine) : base(owner)
        {
            this.engine = engine;
        }

        protected override Boolean OnCanExecute(DownloadEntry[] context)
        {
            // An empty selection disables the command.
            if(context.Length == 0)
                return false;

            foreach(DownloadEntry entry in context)
            {
                // Every entry must pass. One entry in another status, or with no resource in
                // Working status, disables the whole selection.
                if((entry.Status == DownloadStatus.Stopped || entry.Status == DownloadStatus.Finished || entry.Status == DownloadStatus.Failed) && entry.Resources.Any(x => x.Status == ResourceStatus.Working))
                    continue;

                return false;
            }

            return true;
        }
        protected override void OnExecute(DownloadEntry[] context)
        {
            // The warning appears only when some Finished entry's Destination file exists. Cancel
            // is the default button, and only Yes continues. With no such entry, starting goes
            // ahead without a prompt.
            String message = "At least one selected element is downloaded and downloaded file exists. Are you sure you want to redownload all selected items?";

            //Asking confirmation
            if(context.Any(x => x.Status == DownloadStatus.Finished && File.Exists(x.Destination)) && MessageBox.Show(owner, message, owner.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button3) != DialogResult.Yes)
                return;
            
            // Every selected entry is started, not only the finished ones that triggered the
            // warning.
            foreach(DownloadEntry entry in context)
                engine.Start(entry);
        }
    }
}
