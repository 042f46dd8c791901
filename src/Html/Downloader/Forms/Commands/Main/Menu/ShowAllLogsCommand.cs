/*
 * Toggles one non-modal logs window with no source or tag filter. A menu item and a toolbar button
 * stay checked while the window is open. The logs field is the shared state: when it is null, a
 * run creates and shows the window, and the next run closes it. The Disposed handler clears the
 * field and both check marks, however the window was closed.
 */
using Draridex.Commons.Downloader.History;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.IoC;
using Draridex.Commons.Logging;
using System;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
    internal sealed class ShowAllLogsCommand: CommandBase
    {
        private readonly IServiceContainer container;
        private readonly ToolStripMenuItem item;
        private readonly ToolStripButton button;
        /// <summary>
        /// The open window, or null when none is open. Only the Disposed handler sets it back to
        /// null.
        /// </summary>
        private LogsForm logs;
        
        public ShowAllLogsCommand(Form owner, IServiceContainer container, ToolStripMenuItem item, ToolStripButton button): base(owner)
        {
            this.container = container;
            this.item = item;
            this.button = button;
        }
        protected override Boolean OnCanExecute()
        {
            return true;
        }
        protected override void OnExecute()
        {
            if(logs == null)
            {
                ILoggingManager service = container.GetService<ILoggingManager>();
                IHistoryBrowser history = container.GetService<IHistoryBrowser>();
                
                // Empty source and tag arrays are passed, so the speed chart receives no entry
                // ids.
                logs = new LogsForm(service, history, new LogSource[0], new LogTag[0]);
                logs.Text += " - All";
                logs.Show();
                // A form opened with Show is disposed when it closes, so this handler runs after
                // closing by button, by the title bar, or by the Close call below.
                logs.Disposed += delegate
                    {
                        logs = null;
                        
                        // The menu item and the button are both optional, and either may be null.
                        if(item != null)
                            item.Checked = false;
                        
                        if(button != null)
                            button.Checked = false;
                    };

                if(item != null)
                    item.Checked = true;
                
                if(button != null)
                    button.Checked = true;
            }
            else if(logs != null)
            {
                logs.Close();
            }
        }
    }
}
