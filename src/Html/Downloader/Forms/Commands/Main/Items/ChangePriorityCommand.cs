/*
 * Builds the priority submenu for a single selected download entry and applies the chosen
 * priority. The builder reads the entry's current details from the engine, creates three menu
 * items with a check mark on the one matching the current priority, and binds each item to a
 * command. That command holds the engine, the entry and one fixed priority, and passes them to the
 * engine when run.
 */
using Html.Downloader.Engine;
using MDownloader.Engine.Common;

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    using Draridex.Commons.Extensions;
    using Draridex.Commons.Extensions.Commands;

    /// <summary>
    /// Each instance is bound to one menu item, so the priority is fixed at construction and the
    /// command is always executable.
    /// </summary>
    internal sealed class ChangePriorityCommand : CommandBase
    {
        private readonly IEngineService engine;
        private readonly DownloadEntry item;
        private readonly DownloadPriority priority;

        public ChangePriorityCommand(Form owner, IEngineService engine, DownloadEntry item, DownloadPriority priority) : base(owner)
        {
            this.engine = engine;
            this.item = item;
            this.priority = priority;
        }

        protected override Boolean OnCanExecute()
        {
            return true;
        }

        protected override void OnExecute()
        {
            this.engine.SetPriority(this.item, this.priority);
        }
    }

    internal sealed class ChangePriorityCommandBuilder : CommandBuilderBase<ContextMenuStrip, ToolStripItem, DownloadEntry>
    {
        private readonly IEngineService engine;

        public ChangePriorityCommandBuilder(Form owner, IEngineService engine) : base(owner)
        {
            this.engine = engine;
        }

        protected override Boolean OnIsAvailable(DownloadEntry[] context)
        {
            // The submenu is offered only when exactly one entry is selected, which is why OnBuild
            // can read context[0] without a bounds check.
            return context.Length == 1;
        }

        protected override IEnumerable<ToolStripItem> OnBuild(DownloadEntry[] context, ContextMenuStrip owner)
        {
            // The check marks and the commands use the entry returned in these details, not the
            // array element itself.
            DownloadEntryDetails details = this.engine.GetDetails(context[0]);

            // For an entry whose priority is Normal, only the Normal item gets a check mark.
            ToolStripMenuItem priorityLow = new ToolStripMenuItem("Low") { Checked = details.Entry.Priority == DownloadPriority.Low };
            ToolStripMenuItem priorityNormal = new ToolStripMenuItem("Normal") { Checked = details.Entry.Priority == DownloadPriority.Normal };
            ToolStripMenuItem priorityHigh = new ToolStripMenuItem("High") { Checked = details.Entry.Priority == DownloadPriority.High };

            owner.Bind(item: priorityLow, command: new ChangePriorityCommand(this.owner, this.engine, details.Entry, DownloadPriority.Low));
            owner.Bind(item: priorityNormal, command: new ChangePriorityCommand(this.owner, this.engine, details.Entry, DownloadPriority.Normal));
            owner.Bind(item: priorityHigh, command: new ChangePriorityCommand(this.owner, this.engine, details.Entry, DownloadPriority.High));

            // Items are created from Low upward but returned in reverse, so the menu lists High,
            // Normal, Low from top to bottom.
            yield return priorityHigh;
            yield return priorityNormal;
            yield return priorityLow;
        }
    }
}
