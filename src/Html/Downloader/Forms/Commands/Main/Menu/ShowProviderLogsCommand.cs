using System.Windows.Forms;
using Draridex.Commons.Downloader.History;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.IoC;
using Draridex.Commons.Logging;
using MDownloader.Hostings.Common;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
    /// <summary>
    /// Opens or closes one provider's log window, keeping the window in step with the check state
    /// of its menu item.
    /// </summary>
    internal sealed class ShowProviderLogsCommand : CommandBase
    {
        private readonly IServiceContainer container;
        private readonly IHostingInfo provider;
        private readonly ToolStripMenuItem item;
        /// <summary>
        /// Null while no window is open for this provider.
        /// </summary>
        private LogsForm logs;

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="Html.Downloader.Forms.Commands.Main.Menu.ShowProviderLogsCommand"/>
        /// </summary>
        /// <param name="owner">Fenêtre mère.</param>
        /// <param name="container">Conteneur de services.</param>
        /// <param name="provider">Service de partage de fichiers.</param>
        /// <param name="item">Contrôle associé à la commande.</param>
        public ShowProviderLogsCommand(System.Windows.Forms.Form owner, IServiceContainer container, IHostingInfo provider, ToolStripMenuItem item) : base(owner)
        {
            this.container = container;
            this.provider = provider;
            this.item = item;
        }
        /// <summary>
        /// Obtient une valeur indiquant si la commande peut être exécutée.
        /// </summary>
        protected override bool OnCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Exécute la commande.
        /// </summary>
        protected override void OnExecute()
        {
            // With CheckOnClick the item has already toggled, so checked means the user asked to
            // open the window.
            if (item.Checked)
            {
                ILoggingManager logging = container.GetService<ILoggingManager>();
                IHistoryBrowser history = container.GetService<IHistoryBrowser>();
                // The tag holds the provider's Id and name, so the window shows logs for this
                // provider only.
                LogTag tag = new LogTag(provider.Id.ToString(), provider.Name);
                this.logs = new LogsForm(logging, history, new LogSource[0], new LogTag[] { tag });
                this.logs.Text = this.logs.Text + " - " + provider.Name;
                this.logs.Show();
                // Closing the window from its own frame also clears the field and unchecks the
                // item, so the next click opens a new window.
                this.logs.Disposed += (s, args) =>
                {
                    this.logs = null;
                    item.Checked = false;
                };
            }
            else if (logs != null)
            {
                // Reached when the item was just unchecked while the window was still open.
                this.logs.Close();
            }
        }
    }
}
