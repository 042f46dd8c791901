/*
 * Always-enabled command that reads the homepage link from the application info service. It passes
 * the link to Process.Start, which opens it with the shell's default handler.
 */
using Draridex.Commons.Diagnostics;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.IoC;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
    internal sealed class GoToHomepageCommand: CommandBase
    {
        private IServiceContainer container;
        
        public GoToHomepageCommand(Form owner, IServiceContainer container) : base(owner)
        {
            this.container = container;
        }
        protected override Boolean OnCanExecute()
        {
            return true;
        }
        protected override void OnExecute()
        {
            // The service is resolved from the container on each run, not at construction.
            IApplicationInfoService service = container.GetService<IApplicationInfoService>();
            String url = service.GetHomepageLink();

            Process.Start(url);
        }
    }
}
