/*
 * Builds one context-menu item for each entry that the engine reports as similar by name to a
 * single selected download. Each item is bound to a merge command that pairs that similar entry
 * with the selected one. OnIsAvailable allows exactly one selection, and OnBuild relies on that
 * when it reads the first element of the context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Html.Downloader.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class MergeWithCommandBuilder : CommandBuilderBase<ContextMenuStrip, ToolStripItem, DownloadEntry>
    {
        private readonly IEngineService engine;

        public MergeWithCommandBuilder(Form owner, IEngineService engine) : base(owner)
        {
            this.engine = engine;
        }

        protected override bool OnIsAvailable(DownloadEntry[] context)
        {
            return context.Length == 1;
        }

        protected override IEnumerable<ToolStripItem> OnBuild(DownloadEntry[] context, ContextMenuStrip owner)
        {
            DownloadEntryDetails details = engine.GetDetails(context[0]);

            // Each label reads "{name} ({size})", so an entry named file.zip with size 1024 is
            // shown as "file.zip (1024)".
            var items = engine.GetSimilarItems(details.Entry, ItemSimilarityMode.Name)
                .Select(entry => new { Entry=entry, Name=string.Format("{0} ({1})", entry.Name, entry.Size)});


            // OnBuild is an iterator, so the engine calls above run only when the caller starts
            // enumerating the items.
            foreach (var item in items)
            {
                ToolStripMenuItem menu = new ToolStripMenuItem(item.Name) { Tag = item.Entry };
                // The similar entry is passed before the selected entry, and it is also stored in
                // the item's Tag.
                owner.Bind(null, menu, new MergeWithCommand(this.owner, engine, item.Entry, details.Entry));
                yield return menu;
            }
        }
    }
}
