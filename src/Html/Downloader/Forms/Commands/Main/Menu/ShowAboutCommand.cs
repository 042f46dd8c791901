/*
 * Always-enabled command that opens the about box over the owner form. Each run builds a fresh
 * AboutBoxStarter from the application info service.
 */
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Diagnostics;
using Draridex.Commons.IoC;
using System;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
    internal sealed class ShowAboutCommand: CommandBase
    {
        private IServiceContainer container;
        
        public ShowAboutCommand(Form owner, IServiceContainer container): base(owner)
        {
            this.container = container;
        }
        protected override Boolean OnCanExecute()
        {
            return true;
        }
        protected override void OnExecute()
        {
            // Resolved at run time, so the command keeps only the container.
            IApplicationInfoService service = container.GetService<IApplicationInfoService>();
            AboutBoxStarter starter = new AboutBoxStarter(service);

            starter.Open(owner);
        }
    }
}
