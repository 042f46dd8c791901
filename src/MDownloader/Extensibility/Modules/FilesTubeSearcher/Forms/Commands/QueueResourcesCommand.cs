/*
 * Command that hands the selected resources to the module's QueueResources together with a
 * FilesTube entry. It is enabled whenever anything is selected.
 */
using System.Linq;
using System.Windows.Forms;
using MDownloader.Engine.Common;
using MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Forms.Commands
{
    internal sealed class QueueResourcesCommand : CommandBase
    {
        private readonly FilesTubeModule module;
        private readonly ListView view;

        public QueueResourcesCommand(Form owner, FilesTubeModule module, ListView view)
            : base(owner)
        {
            this.module = module;
            this.view = view;
        }

        protected override bool OnCanExecute()
        {
            return view.GetSelectedItems().Any();
        }

        protected override void OnExecute()
        {
            // The entry always comes from the Tag of the first subitem of the first row, not from
            // the selection; a non-empty selection guarantees that row exists.
            module.QueueResources(
                (FilesTubeEntry) view.Items[0].SubItems[0].Tag,
                view.GetSelectedValues<Resource>());
        }
    }
}
