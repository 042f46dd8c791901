/*
 * Builds the context-menu items for a selection of feed entries. It is offered only when exactly
 * one entry is selected, and then yields one menu item per info of that entry, each bound to an
 * InfoCommand that opens that info's location.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.RssMonitor.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.RssMonitor.Forms.Commands
{
    internal sealed class InfoCommandBuilder : CommandBuilderBase<ContextMenuStrip, ToolStripItem, RssEntry>
    {
        public InfoCommandBuilder(Form owner)
            : base(owner)
        {
        }

        protected override bool OnIsAvailable(RssEntry[] context)
        {
            return context.Length == 1;
        }

        protected override IEnumerable<ToolStripItem> OnBuild(RssEntry[] context, ContextMenuStrip owner)
        {
            // This flattens the infos of every entry in the context, which under the single-entry
            // rule means that entry's infos alone; an entry with no infos yields no items.
            var infos = from entry in context
                        from info in entry.GetInfos()
                        select info;

            foreach (RssEntryInfo info in infos)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(info.Name);
                owner.Bind(null, item, new InfoCommand(this.owner, info));
                yield return item;
            }
        }
    }
}
