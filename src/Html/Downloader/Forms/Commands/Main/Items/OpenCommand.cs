/*
 * Opens a finished download's file by passing its destination path to Process.Start. The command
 * is enabled only for a single selected entry whose status is Finished and whose destination file
 * currently exists.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class OpenCommand : CommandBase<DownloadEntry>
    {
        public OpenCommand(Form owner) : base(owner) {}

        #region Implementations of CommandBase<DownloadEntry>

        protected override bool OnCanExecute(DownloadEntry[] context)
        {
            if (context.Length != 1)
                return false;

            if (context[0].Status != DownloadStatus.Finished)
                return false;

            // A finished entry whose file has since been moved or deleted leaves the command
            // disabled.
            if (!File.Exists(context[0].Destination))
                return false;

            return true;
        }

        protected override void OnExecute(DownloadEntry[] context)
        {
            Process.Start(context[0].Destination);
        }

        #endregion
    }
}
