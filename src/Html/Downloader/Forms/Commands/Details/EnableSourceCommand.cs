/*
 * Re-enables stopped sources of one download entry, mirroring the disable command. It applies only
 * when at least one resource is selected and each one is banned, cancelled or disabled, so a
 * selection that includes a working resource turns the command off. Execution passes each selected
 * resource, with the stored entry, to the engine.
 */
using System.Linq;
using System.Windows.Forms;
using Html.Downloader.Engine;
using Draridex.Commons.Aspects;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Details
{
    internal sealed class EnableSourceCommand : CommandBase
    {
        readonly ListView view;
        readonly IEngineService engine;
        readonly DownloadEntry entry;

        public EnableSourceCommand(Form owner, ListView view, IEngineService engine, DownloadEntry entry) :
            base(owner)
        {
            this.view = view;
            this.engine = engine;
            this.entry = entry;
        }

        protected override bool OnCanExecute()
        {
            // An empty selection is refused here because All over no items returns true.
            if (view.SelectedIndices.Count > 0)
            {
                return view.GetSelectedValues<Resource>().All(x => x.Status == ResourceStatus.Banned ||
                                                                    x.Status == ResourceStatus.Cancelled ||
                                                                    x.Status == ResourceStatus.Disabled);
            }
            return false;
        }

        protected override void OnExecute()
        {
            foreach (Resource res in view.GetSelectedValues<Resource>())
            {
                engine.EnableSource(entry, res);
            }
        }
    }
}
