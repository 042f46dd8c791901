/*
 * Clears the stored download progress of one entry after the user confirms in a message box.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Html.Downloader.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class ClearOutputProgressCommand : CommandBase<DownloadEntry>
    {
        readonly IEngineService engine;

        public ClearOutputProgressCommand(Form owner, IEngineService engine) : base(owner)
        {
            this.engine = engine;
        }

        protected override bool OnCanExecute(DownloadEntry[] context)
        {
            // Allowed only for a single entry that has some bytes downloaded, is not downloading
            // and is not finished. For example, a paused entry with saved bytes qualifies, while a
            // finished one does not.
            return context.Length == 1 &&
                    context[0].Progress.Value.GetBytes() > 0 &&
                    !context[0].IsDownloading() &&
                    !context[0].IsFinished();
        }

        protected override void OnExecute(DownloadEntry[] context)
        {
            string message = "Are you sure you want to clear download progress?";
            var dialog = MessageBox.Show(owner, message, owner.Text,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Exclamation);
            // The box offers only Yes and No, so returning on No leaves Yes as the one path to the
            // engine call.
            if (dialog == DialogResult.No)
            {
                return;
            }

            engine.Downloads.ClearOuput(context[0]);
        }
    }
}
