/*
 * Builds the tree of sections that the options dialog base class shows for the `Configuration`
 * type. The constructor takes the configuration service and the module service from the container.
 * `BuildDescription` then adds three fixed sections (General, Connections, Scheduler) to a root
 * node. After them it adds a Modules group and a Providers group, filled in name order with one
 * child per configurable module and one child per available provider.
 */
using System.Linq;
using Html.Downloader.Engine;
using Html.Downloader.Engine.Configuring;
using Draridex.Commons.Configuration;
using Draridex.Commons.Downloader;
using Draridex.Commons.Forms.Options;
using Draridex.Commons.IoC;
using MDownloader.Extensibility;
using MDownloader.Extensibility.Common;
using MDownloader.Hostings.Common;

namespace Html.Downloader.Forms.Options
{
    /// <summary>
    /// Assistant des options.
    /// </summary>
    public sealed class OptionsStarter : OptionsStarterBase<Configuration>
    {
        private readonly IDeploymentInfo deployment;
        private readonly IModuleService modules;

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="Html.Downloader.Forms.Options.OptionsStarter"/>.
        /// </summary>
        /// <param name="container">Conteneur de services.</param>
        /// <param name="deployment">Informations de déploiement.</param>
        public OptionsStarter(IServiceContainer container, IDeploymentInfo deployment) : base(container.GetService<IConfigurationService<Configuration>>())
        {
            this.deployment = deployment;
            this.modules = container.GetService<IModuleService>();
        }

        /// <summary>
        /// Construit la description des options.
        /// </summary>
        protected override ConfigurationDescription BuildDescription()
        {
            ConfigurationDescription root = new ConfigurationDescription();
            root.AddChild(new SectionDescription("GENERAL", "General", new GeneralControl()));
            root.AddChild(new SectionDescription("CONNECTIONS", "Connections", new ConnectionsControl()));
            root.AddChild(new SectionDescription("SCHEDULER", "Scheduler", new SchedulerControl(this.deployment.GetAvailableTaskSchedulerAlgorithms())));
            // This node has an empty key and no control, so it only groups the entries below it.
            // `AddChild` returns the section it added, which lets the module sections be attached
            // under it.
            SectionDescription modulesSection = root.AddChild(new SectionDescription(string.Empty, "Modules", null));
            // Each configurable module supplies its own section through its configurator, so this
            // class does not know the content of module sections.
            foreach (IModuleManager module in this.modules.GetConfigurableModules().OrderBy(x => x.Name))
            {
                modulesSection.AddChild(module.GetConfigurator().GetSectionDescriptor());
            }
            // The Providers section starts collapsed, and its control gets the full list of
            // providers. The same list is fetched again below to build the per-provider entries.
            SectionDescription providersSection = root.AddChild(new SectionDescription("PROVIDERS", "Providers", new ProvidersControl(this.deployment.GetAvailableFileHostingProviders())) { IsCollapsed = true });
            foreach (IHostingInfo provider in this.deployment.GetAvailableFileHostingProviders().OrderBy(x => x.Name))
            {
                // A configurable provider supplies its own descriptor. Any other provider still
                // gets an entry keyed by its Id, with no control, so every available provider
                // appears under Providers.
                if (provider.Operations.IsConfigurable())
                {
                    providersSection.AddChild(provider.GetSectionDescriptor());
                }
                else
                {
                    providersSection.AddChild(new SectionDescription(provider.Id.ToString(), provider.Name, null));
                }
            }
            return root;
        }
    }
}
