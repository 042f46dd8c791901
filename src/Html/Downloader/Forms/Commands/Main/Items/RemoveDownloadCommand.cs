/*
 * Removes the selected downloads from the engine after one Yes/No confirmation. The command is
 * enabled for one or more entries as long as none of them is currently downloading. An empty
 * selection disables it.
 */
using System.Windows.Forms;
using Html.Downloader.Engine;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class RemoveDownloadCommand : CommandBase<DownloadEntry>
    {
        private readonly IEngineService engine;
        public RemoveDownloadCommand(Form owner, IEngineService engine) : base(owner)
        {
            this.engine = engine;
        }

        #region Overrides of CommandBase

        protected override bool OnCanExecute(DownloadEntry[] context)
        {
            if (context.Length == 0)
                return false;

            // A single Downloading entry disables removal of the whole selection; for example,
            // three entries with one downloading returns false.
            foreach (DownloadEntry entry in context)
            {
                if (entry.Status==DownloadStatus.Downloading)
                    return false;
            }

            return true;
        }

        protected override void OnExecute(DownloadEntry[] context)
        {
            const string text = "Are you sure you want to remove selected items?";
            // Any answer other than Yes returns before anything is removed.
            if (MessageBox.Show(owner, text, owner.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // One confirmation covers the whole selection, and entries are removed one at a time
            // in selection order.
            foreach (DownloadEntry entry in context)
            {
                engine.Remove(entry);
            }
        }

        #endregion
    }
}
