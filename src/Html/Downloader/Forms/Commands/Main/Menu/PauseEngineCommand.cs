/*
 * Menu command that pauses the engine passed in by the owner, offered only while the engine's
 * status is Started.
 */
using Draridex.Commons.Downloader;
using Draridex.Commons.Extensions.Commands;
using System;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
    internal sealed class PauseEngineCommand : CommandBase
    {
        private IEngine engine;
        
        public PauseEngineCommand(Form owner, IEngine engine) : base(owner)
        {
            this.engine = engine;
        }
        /// <summary>
        /// Offered only while the engine reports Working. ResumeEngineCommand covers the Paused
        /// state.
        /// </summary>
        protected override Boolean OnCanExecute()
        {
            // Any engine status other than Started disables the command.
            return this.engine.Status == EngineStatus.Started;
        }
        protected override void OnExecute()
        {
            // The request goes straight to the engine, with no confirmation dialog, unlike the
            // start and stop commands.
            this.engine.Pause();
        }
    }
}
