using System;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.RssMonitor.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.RssMonitor.Forms.Commands
{
    /// <summary>
    /// Forces update of currently selected RSS entries.
    /// </summary>
    internal sealed class UpdateLinks : CommandBase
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
        /// Initializes a new instance of <c>UpdateLinks</c> class from specified parameters.
        /// </summary>
        /// <param name="owner">A form that owns a command.</param>
        /// <param name="module">A module that performs commands.</param>
        /// <param name="view">A ListView from where tags are fetched.</param>
        public UpdateLinks(Form owner, RssMonitorModule module, ListView view)
            : base(owner)
        {
            this.module = module;
            this.view = view;
        }

        /// <inheritdoc/>
        protected override bool OnCanExecute()
        {
            // Any selection enables the command; an entry needs no links or files to be refreshed.
            if (this.view.GetSelectedItems().Any() == false)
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
                // Only the timestamp is reset, so existing links and files stay. MinValue makes
                // the entry look never updated, which forces an update next time.
                entry.Updated = DateTime.MinValue;
            }
        }
    }
}
