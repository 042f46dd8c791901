/*
 * Starts every download and upload entry that reports CanBeStarted, after a Yes/No confirmation.
 * OnCanExecute and OnExecute apply the same CanBeStarted test to
 * GetAllEntries(EntryDirection.All). So the command is enabled when, at the time of the check, at
 * least one entry could be started.
 */
using Html.Downloader.Engine;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;
using System;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class StartAllCommand: CommandBase
    {
        private readonly IEngineService engine;
        
        public StartAllCommand(Form owner, IEngineService engine): base(owner)
        {
            this.engine = engine;
        }
        protected override Boolean OnCanExecute()
        {
            //Checking if at least one item can be started
            foreach(Entry entry in engine.GetAllEntries(EntryDirection.All))
            {
                // Returns at the first startable entry. An empty entry list leaves the command
                // disabled.
                if(entry.CanBeStarted())
                    return true;
            }
            
            return false;
        }
        protected override void OnExecute()
        {
            // Any answer other than Yes, including closing the box, leaves every entry untouched.
            String message = "Are you sure you want to start downloading and uploading all items?";
            
            //Asking confirmation
            if(MessageBox.Show(owner, message, owner.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            
            //Starting items
            foreach(Entry entry in engine.GetAllEntries(EntryDirection.All))
            {
                // Entries are listed and tested again here, so an entry whose state changed after
                // OnCanExecute is skipped.
                if(entry.CanBeStarted())
                    engine.Start(entry);
            }
        }
    }
}
