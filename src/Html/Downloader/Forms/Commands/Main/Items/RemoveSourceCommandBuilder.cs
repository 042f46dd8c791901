/*
 * For a single selected download, builds one menu item per resource, ordered by provider name.
 * Each item is bound to a command that removes that resource from the entry. The listing steps
 * match those of the open-link builder, but each label also includes the resource's name.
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
    internal sealed class RemoveSourceCommandBuilder : CommandBuilderBase<ContextMenuStrip,ToolStripItem,DownloadEntry>
    {
        private readonly IEngineService engine;

        public RemoveSourceCommandBuilder(Form owner, IEngineService engine) : base(owner)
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
            // OrderBy is stable, so resources that share a provider name keep their original
            // relative order.
            var items = details.Entry.Resources.Select(source => new { source, provider = details.GetProviderFor(source) })
                .OrderBy(e => e.provider.Name)
                .Select(e => new {Source = e.source, Provider = e.provider});

            foreach (var item in items)
            {
                // Label is "{provider name} - {source name} - {location}".
                var name = string.Format("{0} - {1} - {2}", item.Provider.Name, item.Source.Name, item.Source.Location);
                ToolStripMenuItem menu = new ToolStripMenuItem(name);
                // The command receives details.Entry, the entry whose Resources produced this
                // item, rather than the raw selection element.
                owner.Bind(null, menu, new RemoveSourceCommand(this.owner, engine, details.Entry, item.Source));
                yield return menu;
            }
        }
    }
}
