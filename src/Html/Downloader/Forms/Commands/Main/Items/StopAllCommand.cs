/*
 * Stops every download and upload entry that reports CanBeStopped, after a Yes/No confirmation.
 * The enable check and the stop loop apply the same test to GetAllEntries(EntryDirection.All).
 */
using Html.Downloader.Engine;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;
using System;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class StopAllCommand: CommandBase
    {
        private readonly IEngineService engine;
        
        public StopAllCommand(Form owner, IEngineService engine): base(owner)
        {
            this.engine = engine;
        }
        protected override Boolean OnCanExecute()
        {
            // Returns true at the first stoppable entry. An empty entry list disables the command.
            foreach(Entry entry in engine.GetAllEntries(EntryDirection.All))
            {
                if(entry.CanBeStopped())
                    return true;
            }
            
            return false;
        }
        protected override void OnExecute()
        {
            String message = "Are you sure you want to stop downloading and uploading all files?";
            
            // Only Yes continues. No, or closing the box, stops nothing.
            if(MessageBox.Show(owner, message, owner.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            
            // The list is read again so each entry is tested against its state at stop time.
            foreach(Entry entry in engine.GetAllEntries(EntryDirection.All))
            {
                if(entry.CanBeStopped())
                    engine.Stop(entry);
            }
        }
    }
}
