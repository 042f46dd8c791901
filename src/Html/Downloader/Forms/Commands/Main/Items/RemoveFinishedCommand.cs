/*
 * Removes every finished entry for one direction with a single engine call. The direction is fixed
 * at construction and is used by both the availability check and the removal.
 */
using System.Windows.Forms;
using Html.Downloader.Engine;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class RemoveFinishedCommand : CommandBase
    {
        private readonly IEngineService engine;
        private readonly EntryDirection direction;

        #region Constructors

        public RemoveFinishedCommand(Form owner, IEngineService engine, EntryDirection direction) : base(owner)
        {
            this.engine = engine;
            this.direction = direction;
        }

        #endregion

        #region Implementations of CommandBase

        protected override bool OnCanExecute()
        {
            // Returns true at the first finished entry found. No entries, or none finished, leaves
            // the command disabled.
            foreach (Entry entry in engine.GetAllEntries(direction))
            {
                if (entry.IsFinished())
                    return true;
            }

            return false;
        }

        protected override void OnExecute()
        {
            // No confirmation is shown here, unlike removing selected downloads or sources.
            engine.RemoveAllFinished(direction);
        }

        #endregion
    }
}
