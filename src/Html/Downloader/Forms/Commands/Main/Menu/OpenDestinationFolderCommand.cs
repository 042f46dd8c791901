/*
 * Always-enabled command that reads the current configuration from the container's configuration
 * service. It opens the general destination folder with Process.Start, which shows the folder in
 * the shell.
 */
using Html.Downloader.Engine.Configuring;
using Draridex.Commons.Configuration;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.IoC;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
    internal sealed class OpenDestinationFolderCommand: CommandBase
    {
        private IServiceContainer container;
        
        public OpenDestinationFolderCommand(Form owner, IServiceContainer container) : base(owner)
        {
            this.container = container;
        }
        protected override Boolean OnCanExecute()
        {
            return true;
        }
        protected override void OnExecute()
        {
            IConfigurationService<Configuration> service = container.GetService<IConfigurationService<Configuration>>();
            // The configuration is fetched on each run, so a folder changed in settings is used
            // without rebuilding the command.
            Configuration config = service.GetConfiguration();
            String folder = config.General.GetDestinationFolder();

            Process.Start(folder);
        }
    }
}
