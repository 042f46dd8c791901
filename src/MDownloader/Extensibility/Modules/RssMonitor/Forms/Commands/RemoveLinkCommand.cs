using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.RssMonitor.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.RssMonitor.Forms.Commands
{
    /// <summary>
    /// Removes selected RSS files by marking them as archived.
    /// </summary>
    internal sealed class RemoveLinkCommand : CommandBase
    {
        /// <summary>
        /// Reference to a RSS monitor module.
        /// </summary>
        private readonly RssMonitorModule module;

        /// <summary>
        /// Reference to a ListView from where tags are fetched.
        /// </summary>
        private readonly ListView view;

        /// <summary>
        /// Initializes a new instance of <c>RemoveLinkCommand</c> class from specified parameters.
        /// </summary>
        /// <param name="owner">A form that owns a command.</param>
        /// <param name="module">A module that performs commands.</param>
        /// <param name="view">A ListView from where tags are fetched.</param>
        public RemoveLinkCommand(Form owner, RssMonitorModule module, ListView view)
            : base(owner)
        {
            this.module = module;
            this.view = view;
        }

        /// <inheritdoc/>
        protected override bool OnCanExecute()
        {
            if (this.view.GetSelectedItems().Any() == false)
            {
                return false;
            }

            // This is the same guard as QueueLinkCommand: one selected row tagged with anything
            // other than an RssFile disables the command.
            if (this.view.GetSelectedItems().All(x => x.Tag is RssFile) == false)
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        protected override void OnExecute()
        {
            var selection = this.view.GetSelectedValues<RssFile>();

            foreach (var file in selection)
            {
                // Files are marked, not deleted; this loop changes nothing but State.
                file.State = RssFileState.Archived;
            }
        }
    }
}
