/*
 * Menu command that resumes the engine, offered only while the engine is paused.
 */
using Draridex.Commons.Downloader;
using Draridex.Commons.Extensions.Commands;
using System;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
    internal sealed class ResumeEngineCommand : CommandBase
    {
        private IEngine engine;
        
        public ResumeEngineCommand(Form owner, IEngine engine) : base(owner)
        {
            this.engine = engine;
        }
        protected override Boolean OnCanExecute()
        {
            // Enabled only while Status is Paused. Any other status disables the command, so
            // Resume is never reached through it from those states.
            return this.engine.Status == EngineStatus.Paused;
        }
        protected override void OnExecute()
        {
            this.engine.Resume();
        }
    }
}
