using System.Windows.Forms;
using Html.Downloader.Engine;
using Draridex.Commons.Downloader.History;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    /// <summary>
    /// Shows the details of one download in a modal dialog owned by the main form.
    /// </summary>
    internal sealed class ShowDownloadDetailsCommand : CommandBase<DownloadEntry>
    {
        private readonly IEngineService engine;
        private readonly IHistoryBrowser history;

        public ShowDownloadDetailsCommand(Form owner, IEngineService engine, IHistoryBrowser history) : base(owner)
        {
            this.engine = engine;
            this.history = history;
        }

        protected override bool OnCanExecute(DownloadEntry[] context)
        {
            // Enabled only for exactly one entry, so OnExecute may read context[0].
            return context.Length == 1;
        }

        protected override void OnExecute(DownloadEntry[] context)
        {
            // A form shown with ShowDialog is not disposed on close, hence the using.
            using (ItemDetailsForm form = new ItemDetailsForm(engine, history, context[0]))
            {
                form.ShowDialog(owner);
            }
        }
    }
}
