/*
 * Builds a copy-links submenu for one or more selected download entries and puts resource
 * locations on the clipboard. The builder offers an "All" item covering every resource of the
 * selection, then a separator and one item per provider, each listing only the resources that
 * provider handles. Each item is bound to a command holding its own resource array. When run, that
 * command joins the locations into text, one per line.
 */
using Html.Downloader.Engine;
using MDownloader.Engine.Common;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    using Draridex.Commons.Extensions;
    using Draridex.Commons.Extensions.Commands;

    internal sealed class CopyLinkCommand : CommandBase
    {
        private readonly Resource[] sources;

        public CopyLinkCommand(Form owner, Resource[] sources) : base(owner)
        {
            this.sources = sources;
        }

        protected override Boolean OnCanExecute()
        {
            return true;
        }

        protected override void OnExecute()
        {
            // Locations are joined with newlines and no trailing newline, so two resources give
            // two lines of text.
            IEnumerable<String> locations = this.sources.Select(source => source.Location.ToString());
            String data = String.Join(Environment.NewLine, locations.ToArray());

            // An empty resource array joins to an empty string, and the clipboard is then left as
            // it was.
            if (data.Length > 0)
            {
                Clipboard.SetText(data, TextDataFormat.Text);
            }
        }
    }

    internal sealed class CopyLinkCommandBuilder : CommandBuilderBase<ContextMenuStrip, ToolStripItem, DownloadEntry>
    {
        private readonly IEngineService engine;

        public CopyLinkCommandBuilder(Form owner, IEngineService engine) : base(owner)
        {
            this.engine = engine;
        }

        protected override Boolean OnIsAvailable(DownloadEntry[] context)
        {
            return context.Length > 0;
        }

        protected override IEnumerable<ToolStripItem> OnBuild(DownloadEntry[] context, ContextMenuStrip owner)
        {
            // This query is deferred, so engine details are fetched each time it is enumerated,
            // both by Any and by the loop below.
            var detailedSources = context.Select(entry => new { entry, details = this.engine.GetDetails(entry) });
            var sourcesWithProvidersInfo = detailedSources
                .SelectMany(e => e.details.Entry.Resources, (e, source) => new { e, source })
                .Select(e => new { e, provider = e.e.details.GetProviderFor(e.source) });
            // Resources are grouped by the provider object reported for each one, and the groups
            // are ordered by provider name, so the menu lists providers alphabetically.
            var groupedSourcesByProviderName = sourcesWithProvidersInfo
                .GroupBy(e => e.provider, e => e.e.source)
                .OrderBy(data => data.Key.Name)
                .Select(data => new { Sources = data.ToArray(), Provider = data.Key });

            // The "All" count uses the resources of the selected entries themselves; two entries
            // holding 2 and 3 resources give the label "All (5)".
            Resource[] allResources = context.SelectMany(x => x.Resources).ToArray();
            String label = String.Format("All ({0})", allResources.Length);
            ToolStripMenuItem allItem = new ToolStripMenuItem(label);
            owner.Bind(item: allItem, command: new CopyLinkCommand(this.owner, allResources));
            yield return allItem;

            // The separator appears only when at least one provider group exists.
            if (groupedSourcesByProviderName.Any())
            {
                yield return new ToolStripSeparator();
            }

            foreach (var data in groupedSourcesByProviderName)
            {
                // A provider handling two selected resources is shown as its name followed by
                // "(2)".
                label = String.Format("{0} ({1})", data.Provider.Name, data.Sources.Length);
                ToolStripMenuItem providerItem = new ToolStripMenuItem(label);
                owner.Bind(item: providerItem, command: new CopyLinkCommand(this.owner, data.Sources));
                yield return providerItem;
            }
        }
    }
}
