/*
 * Asks the engine to merge one download entry's sources with another entry. The command holds both
 * entries and the engine, can always run, and hands the pair to the engine unchanged.
 */
using Html.Downloader.Engine;
using MDownloader.Engine.Common;

using System;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    using Draridex.Commons.Extensions;
    using Draridex.Commons.Extensions.Commands;

    internal sealed class MergeWithCommand : CommandBase
    {
        private readonly DownloadEntry source;
        private readonly DownloadEntry target;
        private readonly IEngineService engine;

        public MergeWithCommand(Form owner, IEngineService engine, DownloadEntry source, DownloadEntry target) : base(owner)
        {
            this.engine = engine;
            this.source = source;
            this.target = target;
        }

        protected override Boolean OnCanExecute()
        {
            return true;
        }

        protected override void OnExecute()
        {
            // The source entry is passed first and the target second, so swapping them would
            // change which entry the merge targets.
            this.engine.MergeSources(this.source, this.target);
        }
    }
}
