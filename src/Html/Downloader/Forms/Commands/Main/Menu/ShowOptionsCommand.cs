using System.Windows.Forms;

using Html.Downloader.Engine;
using Html.Downloader.Forms.Options;

using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.IoC;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
    /// <summary>
    /// Opens the options dialog and applies any saved change to the engine.
    /// </summary>
    internal sealed class ShowOptionsCommand : CommandBase
    {
        private IEngineService engine;
        private IServiceContainer container;

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="Html.Downloader.Forms.Commands.Main.Menu.ShowOptionsCommand"/>
        /// </summary>
        /// <param name="owner">Fenêtre mère.</param>
        /// <param name="engine">Moteur de téléchargement.</param>
        /// <param name="container">Conteneur de services.</param>
        public ShowOptionsCommand(System.Windows.Forms.Form owner, IEngineService engine, IServiceContainer container) : base(owner)
        {
            this.engine = engine;
            this.container = container;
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
            // A new starter is built on each call, so the sections reflect the modules and
            // providers available at that moment.
            OptionsStarter starter = new OptionsStarter(this.container, engine);
            if (starter.Open(owner))
            {
                // Runs only when Open returns true; otherwise the engine keeps its current
                // configuration.
                this.engine.UpdateConfiguration();
            }
        }
    }
}
