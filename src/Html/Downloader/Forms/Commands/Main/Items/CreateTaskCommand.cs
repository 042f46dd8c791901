/*
 * Opens the upload details dialog modally over the owner form to create a new task. The dialog
 * gets the engine and hostings services and a null third argument.
 */
using System.Windows.Forms;
using Html.Downloader.Engine;
using Draridex.Commons.Aspects;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Hostings;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class CreateTaskCommand : CommandBase
    {
        readonly IEngineService engine;
        readonly IHostingsService hostings;

        public CreateTaskCommand(Form owner, IEngineService engine, IHostingsService hostings) :
            base(owner)
        {
            this.engine = engine;
            this.hostings = hostings;
        }

        protected override bool OnCanExecute()
        {
            // Always available, whatever the selection or engine state.
            return true;
        }

        protected override void OnExecute()
        {
            // The using block disposes the dialog after ShowDialog returns, because a modal form
            // is not disposed when it closes.
            using (UploadDetailsForm dlg = new UploadDetailsForm(engine, hostings, null))
            {
                dlg.ShowDialog(owner);
            }
        }
    }
}
