/*
 * Queues every feed file listed in the view, whatever is selected, by passing each one to the
 * module's QueueFile with false as its second argument. The command is enabled whenever the view
 * holds at least one item.
 */
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.RssMonitor.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.RssMonitor.Forms.Commands
{
    internal sealed class QueueAllLinksCommand : CommandBase
    {
        private readonly RssMonitorModule module;
        private readonly ListView view;

        public QueueAllLinksCommand(Form owner, RssMonitorModule module, ListView view)
            : base(owner)
        {
            this.module = module;
            this.view = view;
        }

        protected override bool OnCanExecute()
        {
            return this.view.GetAllItems().Length > 0;
        }

        protected override void OnExecute()
        {
            foreach (RssFile file in this.view.GetAllValues<RssFile>())
            {
                this.module.QueueFile(file, false);
            }
        }
    }
}
