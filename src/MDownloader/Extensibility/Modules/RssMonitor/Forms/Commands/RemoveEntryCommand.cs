using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.RssMonitor.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.RssMonitor.Forms.Commands
{
    /// <summary>
    /// Removes selected RSS entries by marking them as archived.
    /// </summary>
    internal sealed class RemoveEntryCommand : CommandBase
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
        /// Initializes a new instance of <c>RemoveEntryCommand</c> class from specified parameters.
        /// </summary>
        /// <param name="owner">A form that owns a command.</param>
        /// <param name="module">A module that performs commands.</param>
        /// <param name="view">A ListView from where tags are fetched.</param>
        public RemoveEntryCommand(Form owner, RssMonitorModule module, ListView view)
            : base(owner)
        {
            this.module = module;
            this.view = view;
        }

        /// <inheritdoc/>
        protected override bool OnCanExecute()
        {
            // Only a non-empty selection is required; unlike the file commands, the row tags are
            // not inspected here.
            return this.view.GetSelectedItems().Any();
        }

        /// <inheritdoc/>
        protected override void OnExecute()
        {
            var selection = this.view.GetSelectedValues<RssEntry>();

            foreach (var entry in selection)
            {
                // The loop only sets State. No entry is deleted here, so archived entries remain
                // objects that other code can still reach.
                entry.State = RssEntryState.Archived;
            }
        }
    }
}
