/*
 * Always-enabled command that calls Close on the owner form, which raises that form's normal
 * closing events.
 */
using Draridex.Commons.Extensions.Commands;
using System;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
    internal sealed class ExitCommand: CommandBase
    {
        public ExitCommand(Form owner): base(owner)
        {
        }
        protected override Boolean OnCanExecute()
        {
            return true;
        }
        protected override void OnExecute()
        {
            owner.Close();
        }
    }
}
