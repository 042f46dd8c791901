/*
 * Opens the location of the single selected resource in the list view by starting a process with
 * the location's text.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Details
{
    internal sealed class OpenInBrowserCommand : CommandBase
    {
        readonly ListView view;

        public OpenInBrowserCommand(Form owner, ListView view) :
            base(owner)
        {
            this.view = view;
        }

        protected override bool OnCanExecute()
        {
            // Exactly one selected row is required, so with zero or several rows the command stays
            // off.
            return (view.SelectedIndices.Count == 1);
        }

        protected override void OnExecute()
        {
            Process.Start(view.GetSelectedValues<Resource>().First().Location.ToString());
        }
    }
}
