/*
 * A context-menu command that opens one feed entry's info link in the default handler. It launches
 * the link only when the location parses as an absolute http or https URI, and otherwise does
 * nothing.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.RssMonitor.Engine;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.RssMonitor.Forms.Commands
{
    internal sealed class InfoCommand : CommandBase
    {
        private readonly RssEntryInfo info;

        public InfoCommand(Form owner, RssEntryInfo info)
            : base(owner)
        {
            this.info = info;
        }

        protected override bool OnCanExecute()
        {
            return true;
        }

        protected override void OnExecute()
        {
            Uri uri;
            // The location is turned into a string and parsed again, so relative paths and other
            // schemes such as file or mailto are never started.
            if (Uri.TryCreate(info.Location.ToString(), UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(uri.AbsoluteUri);
            }
        }
    }
}
