/*
 * Removes one resource from one download entry after the user confirms with Yes. The entry and the
 * resource are captured at construction. The confirmation dialog uses the owning form as its
 * parent and the form's text as its caption.
 */
using System.Windows.Forms;
using Html.Downloader.Engine;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class RemoveSourceCommand : CommandBase
    {
        private readonly IEngineService engine;
        private readonly DownloadEntry entry;
        private readonly Resource source;

        public RemoveSourceCommand(Form owner, IEngineService engine, DownloadEntry entry, Resource source) : base(owner)
        {
            this.engine = engine;
            this.entry = entry;
            this.source = source;
        }

        protected override bool OnCanExecute()
        {
            // Always enabled; the entry and resource given to the constructor decide what is
            // removed.
            return true;
        }

        protected override void OnExecute()
        {
            const string text = "Are you sure you want to remove selected source?";
            // Only a Yes answer reaches the engine call; any other answer leaves the entry's
            // sources unchanged.
            if (MessageBox.Show(owner, text, owner.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            engine.RemoveSource(entry, source);
        }
    }
}
