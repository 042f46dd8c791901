/*
 * Toggles automatic grouping of a list view's items. The view's tag under a fixed key records
 * which grouping factory is active. Running the active command removes the record and ungroups
 * every item. Running any other command records itself, drops the old groups and places each item
 * through the subclass's OnCreateGroupFor. The recorded factory can be fetched from the tag and
 * asked through IGroupFactory to place further items the same way.
 */
using System.Windows.Forms;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Forms.Commands {
    internal abstract class GroupByCommandBase : CommandBase, IGroupFactory {
        #region Initialization

        public GroupByCommandBase(Form owner, ListView view)
            : base(owner) {
            this.view = view;
        }

        #endregion

        #region Private Constants

        /// <summary>
        /// All grouping commands share this tag key, so a view records at most one factory, and a
        /// second command replaces the first.
        /// </summary>
        private const string FactoryId = "GROUP_FACTORY";

        #endregion

        #region Execution Overrides

        protected abstract void OnCreateGroupFor(ListViewGroupCollection groups, ListViewItem item);

        protected sealed override bool OnCanExecute() {
            return true;
        }

        protected sealed override void OnExecute() {
            // A reference comparison with the stored factory decides the toggle. Running the same
            // command twice turns grouping off, while a different command switches to its own
            // grouping.
            if (ReferenceEquals(this.view.GetTag<IGroupFactory>(FactoryId), this)) {
                // turn auto grouping off:
                this.view.RemoveTag<IGroupFactory>(FactoryId);
                this.view.Groups.Clear();
                foreach (var item in this.view.GetAllItems()) {
                    item.Group = null;
                }
            }
            else {
                // turn auto grouping on:
                this.view.SetTag<IGroupFactory>(FactoryId, this);
                // Existing groups are cleared first, so groups built by another command do not
                // linger; the items leave them too, as the view cannot lay out an item whose group
                // is gone.
                this.view.Groups.Clear();
                foreach (var item in this.view.GetAllItems()) {
                    item.Group = null;
                }
                // Placement starts only after every item is detached, so the subclass begins with
                // an empty group collection and creates only groups that receive items.
                foreach (var item in this.view.GetAllItems()) {
                    this.OnCreateGroupFor(this.view.Groups, item);
                }

                return;
            }
        }

        #endregion

        #region IGroupFactory Members

        /// <summary>
        /// Explicit interface implementation that forwards to the subclass hook, so outside callers
        /// use the same placement rule as OnExecute.
        /// </summary>
        void IGroupFactory.CreateGroupFor(ListViewGroupCollection groups, ListViewItem item) {
            this.OnCreateGroupFor(groups, item);
        }

        #endregion

        #region Fields

        private readonly ListView view;

        #endregion
    }
}
