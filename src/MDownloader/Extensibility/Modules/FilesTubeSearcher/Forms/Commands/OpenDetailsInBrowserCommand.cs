/*
 * Command that opens the Location of the single selected FilesTube entry with the shell's default
 * handler for that address.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Forms.Commands
{
    internal sealed class OpenDetailsInBrowserCommand : CommandBase
    {
        private readonly ListView view;

        public OpenDetailsInBrowserCommand(Form owner, ListView view)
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
            // Relies on OnCanExecute having allowed exactly one selected item; with nothing
            // selected, First would throw.
            var entry = view.GetSelectedValues<FilesTubeEntry>().First();
            Process.Start(entry.Location.ToString());
        }
    }
}
