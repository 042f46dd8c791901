/*
 * Opens the location of the single selected list entry in the default handler. OnCanExecute allows
 * this only with exactly one selected item, and OnExecute takes the first selected RssEntry,
 * parses its location again and starts it only for absolute http or https URIs.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.RssMonitor.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.RssMonitor.Forms.Commands
{
    internal sealed class OpenEntryInBrowserCommand : CommandBase
    {
        private readonly RssMonitorModule module;
        private readonly ListView view;

        public OpenEntryInBrowserCommand(Form owner, RssMonitorModule module, ListView view)
            : base(owner)
        {
            this.module = module;
            this.view = view;
        }

        protected override bool OnCanExecute()
        {
            return this.view.SelectedItems.Count == 1;
        }

        protected override void OnExecute()
        {
            Uri uri;
            // If GetSelectedValues yields nothing, First() throws, so this line relies on the
            // one-item check in OnCanExecute.
            if (Uri.TryCreate(this.view.GetSelectedValues<RssEntry>().First().Location.ToString(), UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(uri.AbsoluteUri);
            }
        }
    }
}
