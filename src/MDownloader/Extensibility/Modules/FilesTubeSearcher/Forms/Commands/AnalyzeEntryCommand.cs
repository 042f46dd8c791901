/*
 * Command that starts analysis of the selected FilesTube entries, skipping any entry that is
 * already being analyzed or whose files are already known. It is enabled only while at least one
 * selected entry passes that filter.
 */
using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Forms.Commands
{
    internal sealed class AnalyzeEntryCommand : CommandBase
    {
        private readonly FilesTubeModule module;
        private readonly ListView view;

        public AnalyzeEntryCommand(Form owner, FilesTubeModule module, ListView view)
            : base(owner)
        {
            this.module = module;
            this.view = view;
        }

        protected override bool OnCanExecute()
        {
            var entries = view.GetSelectedValues<FilesTubeEntry>().Where(entry => !entry.IsBeingAnalyzed() && !entry.HasFilesKnown());
            return entries.Any();
        }

        protected override void OnExecute()
        {
            var entries = view.GetSelectedValues<FilesTubeEntry>().Where(entry => !entry.IsBeingAnalyzed() && !entry.HasFilesKnown());
            // ToArray fixes the filtered set before handing it over, so later changes in entry
            // state do not alter what the module receives.
            module.Analyze(entries.ToArray());
        }
    }
}
