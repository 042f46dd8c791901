/*
 * Command that opens the Location of the one selected Resource through the shell, enabled only
 * when exactly one list item is selected.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Engine.Common;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Forms.Commands
{
    internal sealed class OpenResourceInBrowserCommand : CommandBase
    {
        private readonly ListView view;

        public OpenResourceInBrowserCommand(Form owner, ListView view)
            : base(owner)
        {
            this.view = view;
        }

        protected override bool OnCanExecute()
        {
            return view.SelectedItems.Count == 1;
        }

        protected override void OnExecute()
        {
            // This view's selected values are read as Resource, not as FilesTubeEntry as in the
            // neighbouring commands.
            var resource = view.GetSelectedValues<Resource>().First();
            Process.Start(resource.Location.ToString());
        }
    }
}
