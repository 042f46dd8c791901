using System;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.RssMonitor.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.RssMonitor.Forms.Commands
{
    /// <summary>
    /// Clears links in the entry and forces update next time.
    /// </summary>
    internal sealed class RemoveLinksAndUpdateCommand : CommandBase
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
        /// Initializes a new instance of <c>RemoveLinksAndUpdateCommand</c> class from specified parameters.
        /// </summary>
        /// <param name="owner">A form that owns a command.</param>
        /// <param name="module">A module that performs commands.</param>
        /// <param name="view">A ListView from where tags are fetched.</param>
        public RemoveLinksAndUpdateCommand(Form owner, RssMonitorModule module, ListView view)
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

            // Each selected entry must hold at least one link or file. An entry where both counts
            // are zero has nothing to clear, and it disables the command.
            if (this.view.GetSelectedValues<RssEntry>().All(x => x.GetLinks().Length + x.GetFiles().Length > 0) == false)
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        protected override void OnExecute()
        {
            var entries = view.GetSelectedValues<RssEntry>();

            foreach (var entry in entries)
            {
                // Clear first, then reset Updated. DateTime.MinValue is older than any real
                // timestamp, so the emptied entry counts as never updated and is refreshed next
                // time.
                entry.Clear();
                entry.Updated = DateTime.MinValue;
            }
        }
    }
}
