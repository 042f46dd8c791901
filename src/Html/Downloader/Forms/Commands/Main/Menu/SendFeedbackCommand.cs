/*
 * Always-enabled command that builds a FeedbackStarter from the container's feedback and hostings
 * services and opens it over the owner form.
 */
using Draridex.Commons.Diagnostics;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.IoC;
using MDownloader.Hostings;
using System;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
    internal sealed class SendFeedbackCommand: CommandBase
    {
        private IServiceContainer container;
        
        public SendFeedbackCommand(Form owner, IServiceContainer container) : base(owner)
        {
            this.container = container;
        }
        protected override Boolean OnCanExecute()
        {
            return true;
        }
        protected override void OnExecute()
        {
            IFeedbackService service = container.GetService<IFeedbackService>();
            IHostingsService hostings = container.GetService<IHostingsService>();
            // A new starter is built on each run, so the Bug category lists the hosting providers
            // available at that moment.
            FeedbackStarter starter = new FeedbackStarter(service, hostings);
            
            starter.Open(owner);
        }
    }
}
