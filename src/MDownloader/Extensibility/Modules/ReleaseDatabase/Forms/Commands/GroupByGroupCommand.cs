/*
 * Groups list view items by the Group value of the release held in each item's Tag. It plugs into
 * the toggling logic of GroupByCommandBase.
 */
using System.Windows.Forms;
using Draridex.Commons.Extensions;
using MDownloader.Extensibility.Modules.ReleaseDatabase.Engine;

namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Forms.Commands {
    internal sealed class GroupByGroupCommand : GroupByCommandBase {
        #region Initialization

        public GroupByGroupCommand(Form owner, ListView view)
            : base(owner, view) {
        }

        #endregion

        #region Overrides

        protected override void OnCreateGroupFor(ListViewGroupCollection groups, ListViewItem item) {
            var release = (Release)item.Tag;
            // The group's key and header are both the release's Group text. An unknown key yields
            // null, and a new group is then inserted in sorted position, so equal values share one
            // group.
            var group = groups[release.Group];
            if (group == null) {
                groups.InsertSorted(group = new ListViewGroup(release.Group, release.Group));
            }
            item.Group = group;
        }

        #endregion
    }
}
