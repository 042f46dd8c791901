/*
 * Groups list view items by the category of the release held in each item's Tag. It plugs into the
 * toggling logic of GroupByCommandBase.
 */
using System.Windows.Forms;
using Draridex.Commons.Extensions;
using MDownloader.Extensibility.Modules.ReleaseDatabase.Engine;

namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Forms.Commands {
    internal sealed class GroupByCategoryCommand : GroupByCommandBase {
        #region Initialization

        public GroupByCategoryCommand(Form owner, ListView view)
            : base(owner, view) {
        }

        #endregion

        #region Overrides

        protected override void OnCreateGroupFor(ListViewGroupCollection groups, ListViewItem item) {
            var release = (Release)item.Tag;
            // Groups are looked up by key, which is the category text. A missing group is created
            // with the category as both key and header and inserted in sorted position, so all
            // items sharing a category land in one group.
            var group = groups[release.Category];
            if (group == null) {
                groups.InsertSorted(group = new ListViewGroup(release.Category, release.Category));
            }
            item.Group = group;
        }

        #endregion
    }
}
