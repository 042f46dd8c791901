/*
 * Opens the value of a single upload link by starting a process with its text.
 */
using System.Diagnostics;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Details
{
    internal sealed class OpenLinkInBrowserCommand : CommandBase<UploadLink>
    {
        public OpenLinkInBrowserCommand(Form owner) : base(owner) { }

        protected override bool OnCanExecute(UploadLink[] context)
        {
            // The length check comes first, so context[0] is read only when exactly one link is
            // given, and a null value disables the command.
            return context.Length == 1 && context[0].Value != null;
        }

        protected override void OnExecute(UploadLink[] context)
        {
            Process.Start(context[0].Value.ToString());
        }
    }
}
