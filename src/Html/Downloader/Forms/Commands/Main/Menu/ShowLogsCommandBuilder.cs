using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Downloader.History;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.IoC;
using Draridex.Commons.Logging;

using MDownloader.Hostings;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
    /// <summary>
    /// Builds one checkable menu item per hosting provider, sorted by name, each bound to its own
    /// command that opens or closes that provider's log window.
    /// </summary>
    internal sealed class ShowLogsCommandBuilder : CommandBuilderBase<MenuStrip, ToolStripItem>
    {
        private IServiceContainer container;

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="Html.Downloader.Forms.Commands.Main.Menu.ShowLogsCommandBuilder"/>
        /// </summary>
        /// <param name="owner">Fenêtre mère.</param>
        /// <param name="container">Conteneur de services.</param>
        public ShowLogsCommandBuilder(System.Windows.Forms.Form owner, IServiceContainer container) : base(owner)
        {
            this.container = container;
        }
        /// <summary>
        /// Obtient une valeur indiquant si le contrôle est actuellement diponible.
        /// </summary>
        protected override bool OnIsAvailable()
        {
            return true;
        }

        /// <summary>
        /// Obtient une valeur indiquant si le contrôle peut changer via la méthode <see cref="Draridex.Commons.Extensions.Commands.CommandBuilderBase`2.OnUpdate(`1)"/>.
        /// </summary>
        public override bool IsStatic()
        {
            // Returning true marks the items as not changing through OnUpdate, so the provider
            // list is only read when the items are built.
            return true;
        }

        /// <summary>
        /// Construit le contrôle.
        /// </summary>
        /// <param name="owner">Contrôle mère.</param>
        protected override IEnumerable<ToolStripItem> OnBuild(MenuStrip owner)
        {
            // OnBuild is an iterator, so the service is queried when the items are enumerated, not
            // when OnBuild is called.
            IHostingsService hostings = container.GetService<IHostingsService>();
            foreach (var provider in hostings.GetAvailableProviders().OrderBy(provider => provider.Name))
            {
                var item = new ToolStripMenuItem(provider.Name);
                // Each click flips the check state, and ShowProviderLogsCommand reads that state
                // to decide whether to open or close the window.
                item.CheckOnClick = true;
                owner.Bind(null, item, new ShowProviderLogsCommand(this.owner, container, provider, item));
                yield return item;
            }
        }
    }
}
