/*
 * Opens a modal logs-and-statistics window for one selected download entry. The window gets a tag
 * built from the entry's id and name and an empty source list.
 */
using Draridex.Commons.Downloader.History;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Logging;
using MDownloader.Engine.Common;
using System;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class ShowItemLogsCommand: CommandBase<DownloadEntry>
    {
        private readonly IHistoryBrowser history;
        private readonly ILoggingManager logger;
        
        public ShowItemLogsCommand(Form owner, ILoggingManager logger, IHistoryBrowser history): base(owner)
        {
            this.logger = logger;
            this.history = history;
        }
        /// <summary>
        /// Enabled only when exactly one entry is selected. Zero or several entries disable it, so
        /// OnExecute can read context[0].
        /// </summary>
        protected override Boolean OnCanExecute(DownloadEntry[] context)
        {
            return context.Length == 1;
        }
        protected override void OnExecute(DownloadEntry[] context)
        {
            // The tag Id is the entry Id as a string. LogsForm parses each tag Id back with new
            // Guid for its speed chart.
            LogTag tag = new LogTag(context[0].Id.ToString(), context[0].Name);
            
            // The using block disposes the form once ShowDialog returns, because a form shown
            // modally is not disposed when it closes.
            using(LogsForm form = new LogsForm(logger, history, new LogSource[0], new LogTag[] { tag }))
            {
                form.Text += " - " + context[0].Name;
                form.ShowDialog(owner);
            }
        }
    }
}
