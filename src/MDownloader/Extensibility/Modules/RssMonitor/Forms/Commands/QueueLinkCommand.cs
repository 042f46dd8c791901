using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.RssMonitor.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.RssMonitor.Forms.Commands
{
    /// <summary>
    /// Queues selected files.
    /// </summary>
    internal sealed class QueueLinkCommand : CommandBase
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
        /// Initializes a new instance of <c>QueueLinkCommand</c> class from specified parameters.
        /// </summary>
        /// <param name="owner">A form that owns a command.</param>
        /// <param name="module">A module that performs commands.</param>
        /// <param name="view">A ListView from where tags are fetched.</param>
        public QueueLinkCommand(Form owner, RssMonitorModule module, ListView view)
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

            // Any selected row whose tag is not an RssFile disables the command, so OnExecute only
            // runs on a selection made entirely of files.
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

            // Every selected file is queued whatever its state. QueueEntryCommand, by contrast,
            // takes only files in the default state.
            foreach (var file in selection)
            {
                this.module.QueueFile(file, false);
            }
        }
    }
}
