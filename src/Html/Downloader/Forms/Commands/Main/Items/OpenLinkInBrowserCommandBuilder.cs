/*
 * For a single selected download, lists each of its resources as a menu item and binds that item
 * to a command that opens the resource's location. Each resource's provider is looked up from the
 * engine's details for the entry. The items are sorted by provider name and labelled with that
 * name and the location.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Html.Downloader.Engine;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class OpenLinkInBrowserCommandBuilder : CommandBuilderBase<ContextMenuStrip,ToolStripItem,DownloadEntry>
    {
        private readonly IEngineService engine;

        public OpenLinkInBrowserCommandBuilder(Form owner, IEngineService engine) : base(owner)
        {
            this.engine = engine;
        }

        protected override bool OnIsAvailable(DownloadEntry[] context)
        {
            return context.Length == 1;
        }

        protected override IEnumerable<ToolStripItem> OnBuild(DownloadEntry[] context, ContextMenuStrip owner)
        {
            var details = engine.GetDetails(context[0]);
            // Each resource is paired with its provider, then sorted by provider name. OrderBy is
            // stable, so resources with the same provider keep their original order. The last
            // Select only renames the fields.
            var items = details.Entry.Resources.Select(source => new {source, provider=details.GetProviderFor(source)})
                .OrderBy(e=>e.provider.Name)
                .Select(e => new {Source = e.source, Provider = e.provider});

            foreach (var item in items)
            {
                var name = string.Format("{0} - {1}", item.Provider.Name, item.Source.Location);
                ToolStripMenuItem menu = new ToolStripMenuItem(name);
                owner.Bind(null, menu, new OpenLinkInBrowserCommand(this.owner, item.Source));
                yield return menu;
            }
        }
    }
}
