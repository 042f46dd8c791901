/*
 * Copies the non-null values of a set of upload links to the clipboard, one per line. The command
 * is offered when at least one link has a value, and execution drops null-valued links the same
 * way before joining them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Details
{
    internal sealed class CopyLinksCommand : CommandBase<UploadLink>
    {
        public CopyLinksCommand(Form owner) : base(owner) { }

        protected override bool OnCanExecute(UploadLink[] context)
        {
            return context.Any(x => x.Value != null);
        }

        protected override void OnExecute(UploadLink[] context)
        {
            IEnumerable<string> links = context.Where(link => link.Value != null).
                                                Select(link => link.Value.ToString());
            string links_text = string.Join(Environment.NewLine, links.ToArray());
            // An empty joined text skips the clipboard call, so the clipboard keeps its current
            // contents.
            if (links_text.Length > 0)
            {
                Clipboard.SetText(links_text, TextDataFormat.Text);
            }
        }
    }
}
