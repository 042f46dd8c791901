/*
 * Disables the selected sources of one download entry through the engine service. The command
 * applies only when the list view has a selection and every selected resource is working.
 * Execution then calls the engine once per selected resource, always with the entry given at
 * construction.
 */
using System.Linq;
using System.Windows.Forms;
using Html.Downloader.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Details
{
    internal sealed class DisableSourceCommand : CommandBase
    {
        readonly ListView view;
        readonly IEngineService engine;
        readonly DownloadEntry entry;

        public DisableSourceCommand(Form owner, ListView view, IEngineService engine, DownloadEntry entry) :
            base(owner)
        {
            this.view = view;
            this.engine = engine;
            this.entry = entry;
        }

        protected override bool OnCanExecute()
        {
            // An empty selection is refused first, because All over no items would return true and
            // wrongly enable the command.
            if (view.SelectedIndices.Count > 0)
            {
                return view.GetSelectedValues<Resource>().All(x => x.Status == ResourceStatus.Working);
            }
            return false;
        }

        protected override void OnExecute()
        {
            foreach (Resource res in view.GetSelectedValues<Resource>())
            {
                engine.DisableSource(entry, res);
            }
        }
    }
}
