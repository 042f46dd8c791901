/*
 * Stops the selected download entries, warning first when some of them cannot be resumed. An entry
 * counts as resumable when it has downloaded bytes and at least one Working resource. That
 * resource's provider, taken from the engine details for the entry, must also report IsResumable.
 */
using Html.Downloader.Engine;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class StopDownloadCommand: CommandBase<DownloadEntry>
    {
        private readonly IEngineService engine;
        
        public StopDownloadCommand(Form owner, IEngineService engine): base(owner)
        {
            this.engine = engine;
        }
        protected override Boolean OnCanExecute(DownloadEntry[] context)
        {
            if(context.Length == 0)
                return false;
            
            foreach(DownloadEntry entry in context)
            {
                // Enabled only for a non-empty selection in which every entry is Queued or
                // Downloading. A single entry in any other status disables it.
                if(entry.Status != DownloadStatus.Queued && entry.Status != DownloadStatus.Downloading)
                    return false;
            }
            
            return true;
        }
        protected override void OnExecute(DownloadEntry[] context)
        {
            String message = "Some tasks you are want to stop can't be resumed. Do you still want to stop it?";
            // The query is lazy: Count() enumerates it once, calling GetDetails for each selected
            // entry. For example, three selected entries with one at zero bytes give a count of 2,
            // which is less than 3, so the warning shows.
            var result = context.
                Select(entry => new { entry, details = engine.GetDetails(entry) }).
                Where(e => e.entry.Progress.Value.GetBytes() > 0).
                Where(e => e.entry.Resources.Any(x => x.Status == ResourceStatus.Working && e.details.GetProviderFor(x).IsResumable())).
                Select(e => e.entry);

            // The prompt shows when the query leaves out any selected entry. Only No cancels; otherwise
            // every selected entry is stopped.
            if(result.Count() < context.Length && MessageBox.Show(owner, message, owner.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;
            
            //Stop specified entries
            foreach(DownloadEntry item in context)
                engine.Stop(item);
        }
    }
}
