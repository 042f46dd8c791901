using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.RssMonitor.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.RssMonitor.Forms.Commands
{
    /// <summary>
    /// Queues all files found in selected RSS entries.
    /// </summary>
    internal sealed class QueueEntryCommand : CommandBase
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
        /// Initializes a new instance of <c>QueueEntryCommand</c> class from specified parameters.
        /// </summary>
        /// <param name="owner">A form that owns a command.</param>
        /// <param name="module">A module that performs commands.</param>
        /// <param name="view">A ListView from where tags are fetched.</param>
        public QueueEntryCommand(Form owner, RssMonitorModule module, ListView view)
            : base(owner)
        {
            // The module reference is stored but never read in this class; files are queued
            // through it in OnExecute.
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

            // Every selected entry must have at least one provider in the default (zero) file
            // state. A single entry with none disables the command for the whole selection.
            if (this.view.GetSelectedValues<RssEntry>().All(x => x.GetProvidersCount(new[] { default(RssFileState) }) > 0) == false)
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        protected override void OnExecute()
        {
            // Flattens the selected entries into their files in the default state. The result
            // selector passes each file through unchanged, in selection order.
            var files =
                this.view.GetSelectedValues<RssEntry>().SelectMany(
                    entry =>
                        {
                            return entry.GetFiles(new[] { default(RssFileState) });
                        },
                    (entry, file) =>
                        {
                            return file;
                        });

            foreach (var file in files)
            {
                // SelectMany is lazy, so each entry's files are fetched here, while the loop runs.
                this.module.QueueFile(file, false);
            }
        }
    }
}
