/*
 * Opens Windows Explorer with a finished download's file selected. It is enabled under the same
 * conditions as opening the file: one entry, Finished status, and an existing destination file.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class OpenFolderCommand : CommandBase<DownloadEntry>
    {
        public OpenFolderCommand(Form owner) : base(owner) {}

        #region Implementations of CommandBase<DownloadEntry>

        protected override bool OnCanExecute(DownloadEntry[] context)
        {
            if (context.Length != 1)
                return false;

            if (context[0].Status != DownloadStatus.Finished)
                return false;

            if (!File.Exists(context[0].Destination))
                return false;

            return true;
        }

        protected override void OnExecute(DownloadEntry[] context)
        {
            // Explorer's "/select," switch opens the containing folder and highlights the file.
            // The path is quoted so spaces cannot split it, e.g. /select, "C:\dl\a b.zip".
            Process.Start("explorer", "/select, \"" + context[0].Destination + "\"");
        }

        #endregion
    }
}
