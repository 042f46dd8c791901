/*
 * Connects the release database module to the host application. Initialize fetches services from
 * the container, creates the module, looks up the search component, and registers the release
 * database configuration section. It then subscribes to configuration changes and pushes the
 * current query limit into the module. Later configuration changes repeat that lookup and push.
 * Show records a feature use and opens a window built on the same module and search component.
 */
namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Engine
{
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Core;
    using Common;
    using Draridex.Commons.IoC;
    using Draridex.Commons.Configuration;
    using Draridex.Commons.Forms.Options;
    using Modules.ReleaseDatabase.Forms.Configuration;
    using Draridex.Commons.Analytics;
    using Components;
    using Forms;
    using Configuration;

    #region Implementation

    /// <summary>
    /// Provides support for management of module instance.
    /// </summary>
    [Module]
    public sealed class ReleaseDatabaseModuleManager : IModuleManager, IModuleInfo, IDisposable, IModuleConfigurator
    {
        #region Private fields

        /// <summary>
        /// This stays null until Initialize runs. The configuration handler checks it for that
        /// reason.
        /// </summary>
        private ReleaseDatabaseModule module;
        private ISearchForItComponent searcher;
        private IConfigurationLookup lookup;
        private IConfigurationMonitor monitor;
        private IAnalyticsService analytics;

        #endregion
        #region IModuleManager members

        IModule IModuleManager.GetInstance()
        {
            return module;
        }

        IModuleConfigurator IModuleManager.GetConfigurator()
        {
            return this;
        }

        /// <summary>
        /// This module exposes no components, and asking for them throws.
        /// </summary>
        IExtensibilityComponent[] IModuleManager.GetComponents()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The requested size is ignored, and the same 32-pixel resource is returned every time.
        /// </summary>
        Image IModuleManager.GetIcon(Size size)
        {
            return Resources.database_32;
        }

        ModuleFlags IModuleManager.GetFlags()
        {
            return ModuleFlags.Configurable | ModuleFlags.IconProvider;
        }

        /// <summary>
        /// Depends on Initialize having set analytics, module and searcher. The form is shown
        /// modeless and returned to the caller.
        /// </summary>
        Form IModuleManager.Show(IWin32Window owner)
        {
            analytics.RegisterFeatureUsage("modules.releasedatabase");
            var form = new ReleaseDatabaseForm(module, searcher);
            form.Show(owner);

            return form;
        }

        void IModuleManager.Initialize(IServiceContainer container)
        {
            this.lookup = container.GetService<IConfigurationLookup>();
            this.monitor = container.GetService<IConfigurationMonitor>();
            this.analytics = container.GetService<IAnalyticsService>();
           
            module = new ReleaseDatabaseModule();
            searcher = container.GetComponent<ISearchForItComponent>(WellKnownComponents.SearchForItGuid);

            // The section factory is registered before the lookup below, so FindSectionById can
            // create a ReleaseDatabaseSection, with its default query limit of 30, for the module.
            this.lookup.RegisterSectionFactory(() => new ReleaseDatabaseSection());
            // The handler is attached only after the module exists. Changes before this point are
            // covered by the explicit update that follows.
            this.monitor.Changed += this.OnConfigurationChanged;

            var configuration = lookup.FindSectionById<ReleaseDatabaseSection>(ReleaseDatabaseSection.SectionId);

            UpdateConfiguration(configuration);
        }

        SectionDescription IModuleConfigurator.GetSectionDescriptor()
        {
            // The code string matches ReleaseDatabaseSection.SectionCode, which ties this options
            // page to that section.
            return new SectionDescription("RELEASE_DATABASE", "Release Database", new ReleaseDatabaseConfigurationControl());
        }

        Guid IModuleInfo.Id
        {
            get
            {
                return new Guid("{8EAF0EF4-E53C-4622-AA74-65E1799F8CE0}");
            }
        }

        string IModuleInfo.Name
        {
            get
            {
                return "Release Database";
            }
        }

        #endregion
        #region IDisposable members

        void IDisposable.Dispose()
        {
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Synchronized, so concurrent change notifications apply limits one at a time. It returns
        /// early if the module has not been created yet.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnConfigurationChanged(object sender, EventArgs e)
        {
            if(module == null)
            {
                return;
            }

            var configuration = lookup.FindSectionById<ReleaseDatabaseSection>(ReleaseDatabaseSection.SectionId);

            UpdateConfiguration(configuration);
        }

        /// <summary>
        /// Only the query limit is passed on. The module receives it through SetEngineParameters,
        /// and it becomes the per-query result cap.
        /// </summary>
        private void UpdateConfiguration(ReleaseDatabaseSection configuration)
        {
            int queryLimit = configuration.QueryLimit;

            // Update core module
            module.SetEngineParameters(queryLimit);
        }

        #endregion
    }

    #endregion
}
