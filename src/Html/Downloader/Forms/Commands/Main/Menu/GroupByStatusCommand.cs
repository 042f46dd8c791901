/*
 * Turns status grouping in the download list view on or off, following the menu item's Checked
 * state. That state is read here, never set. When checked, it creates one group per DownloadStatus
 * value and places each download entry in its status group. When unchecked, it clears the groups.
 */
using System;
using Html.Downloader.Engine;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;
using System.Linq;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
    internal sealed class GroupByStatusCommand: CommandBase
    {
        private ToolStripMenuItem item;
        private IEngineService engine;
        private IDownloadListView view;
        
        public GroupByStatusCommand(Form owner, ToolStripMenuItem item, IEngineService engine, IDownloadListView view): base(owner)
        {
            this.item = item;
            this.engine = engine;
            this.view = view;
        }
        protected override Boolean OnCanExecute()
        {
            return true;
        }
        protected override void OnExecute()
        {
            if(this.item.Checked)
            {
                var groups = from status in (DownloadStatus[])Enum.GetValues(typeof(DownloadStatus)) select new GroupDescription(status, status.ToString());
                
                view.SetGroups(groups.ToArray());
                
                // Only download-direction entries are assigned a group; upload entries are not
                // visited.
                foreach(DownloadEntry entry in this.engine.GetAllEntries(EntryDirection.Download))
                {
                    view.SetGroup(entry, new GroupDescription(entry.Status.ToString(), entry.Status.ToString()));
                }
                
                return;
            }
            
            // Passing an empty array removes all grouping from the view.
            view.SetGroups(new GroupDescription[0]);
        }
    }
}
