/*
 * Command that opens the Source page of the single selected FilesTube entry through the shell. It
 * is offered only when that entry has a Source.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Forms.Commands
{
    internal sealed class OpenSourcePageInBrowserCommand : CommandBase
    {
        private readonly ListView view;

        public OpenSourcePageInBrowserCommand(Form owner, ListView view)
            : base(owner)
        {
            this.view = view;
        }

        protected override bool OnCanExecute()
        {
            if (view.SelectedItems.Count == 1)
            {
                // With one item selected, All checks just that entry, so the command is disabled
                // when its Source is null and Process.Start never receives a null address.
                return view.GetSelectedValues<FilesTubeEntry>().All(x => x.Source != null);
            }

            return false;
        }

        protected override void OnExecute()
        {
            var entry = view.GetSelectedValues<FilesTubeEntry>().First();
            Process.Start(entry.Source.ToString());
        }
    }
}
