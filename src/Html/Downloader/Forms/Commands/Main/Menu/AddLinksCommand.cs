/*
 * Always-enabled menu command. It gets the module service from the engine and shows the module
 * registered under WellKnownModules.LinksAdderGuid, owned by the main form.
 */
using Html.Downloader.Engine;
using MDownloader.Extensibility;
using MDownloader.Extensibility.Common;
using Draridex.Commons.Extensions.Commands;
using System;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
    internal sealed class AddLinksCommand: CommandBase
    {
        private IEngineService engine;
        
        public AddLinksCommand(Form owner, IEngineService engine): base(owner)
        {
            this.engine = engine;
        }
        protected override Boolean OnCanExecute()
        {
            return true;
        }
        protected override void OnExecute()
        {
            // The module service is resolved on each run, not in the constructor.
            IModuleService service = engine.GetService<IModuleService>();
            IModuleManager manager = service.GetModuleById(WellKnownModules.LinksAdderGuid);
            
            manager.Show(owner);
        }
    }
}
