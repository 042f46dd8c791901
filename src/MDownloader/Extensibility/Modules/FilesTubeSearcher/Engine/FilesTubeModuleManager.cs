/*
 * Connects the search module to the host. Initialize takes the configuration, logging and
 * analytics services from the container, creates the FilesTubeModule and pushes the stored key,
 * query limit and caching flag into it. The same push is repeated whenever the configuration
 * monitor fires. Module failures come back through the module's event and go to the logger and
 * analytics. The manager is also its own configurator, handing out a settings control and key
 * verification that both delegate to the module. Until Initialize runs, the module and service
 * fields are null, and Dispose nulls the module again.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Draridex.Commons.Analytics;
using Draridex.Commons.Configuration;
using Draridex.Commons.Forms;
using Draridex.Commons.Forms.Options;
using Draridex.Commons.IoC;
using Draridex.Commons.Logging;
using MDownloader.Extensibility.Common;
using MDownloader.Extensibility.Components;
using MDownloader.Extensibility.Core;
using MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine.Configuration;
using MDownloader.Extensibility.Modules.FilesTubeSearcher.Forms;
using MDownloader.Extensibility.Modules.FilesTubeSearcher.Forms.Configuration;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine
{
    /// <summary>
    /// Entry point registered with the host: builds the module, hooks configuration changes and
    /// exposes the settings page.
    /// </summary>
    [Module]
    public sealed class FilesTubeModuleManager : IModuleManager, IModuleInfo, IDisposable, IModuleConfigurator
    {
        #region Constants & Fields

        /// <summary>
        /// Fixed identifier; the log tag and IModuleInfo.Id both use it.
        /// </summary>
        private static readonly Guid Id = new Guid("{0EF6CF33-87A0-47dd-AE9F-E0875DED6792}");
        /// <summary>
        /// The tag pairs the module identifier with a display name, so log entries from this module
        /// carry both.
        /// </summary>
        private static readonly LogSource Source 
            = Constants.LogSource.Tag(new LogTag(Id.ToString(), "Files Tube"));

        private FilesTubeModule module;
        private IConfigurationLookup lookup;
        private IConfigurationMonitor monitor;
        private ILogger logger;
        private IAnalyticsService analytics;

        #endregion

        #region IModuleManagerImpl

        /// <summary>
        /// Returns null before Initialize and after Dispose.
        /// </summary>
        public IModule GetInstance()
        {
            return module;
        }

        public IModuleConfigurator GetConfigurator()
        {
            return this;
        }

        public IExtensibilityComponent[] GetComponents()
        {
            // Each call builds a new component, which holds a reference to this manager.
            return new IExtensibilityComponent[]
            {
                new SearchForItComponent(this)
            };
        }

        public Image GetIcon(Size size)
        {
            // The requested size is not used; the same image is returned for any size.
            return Resources.filestube_16;
        }

        public ModuleFlags GetFlags()
        {
            // These flags match what the manager implements: a configurator, a component list and
            // an icon.
            return ModuleFlags.Configurable | ModuleFlags.ComponentProvider | ModuleFlags.IconProvider;
        }

        #endregion

        #region IModuleManagerMethodsImpl

        public Form Show(IWin32Window owner)
        {
            // Track
            analytics.RegisterFeatureUsage("modules.filestube");

            // Show
            FilesTubeForm form = new FilesTubeForm(module, string.Empty);
            // The form is shown modeless and shares the module, so its searches run on the engine
            // configured by this manager.
            form.Show(owner);
            return form;
        }

        #endregion

        public void Initialize(IServiceContainer container)
        {
            this.lookup = container.GetService<IConfigurationLookup>();
            this.monitor = container.GetService<IConfigurationMonitor>();
            this.logger = container.GetService<ILogger>();
            this.analytics = container.GetService<IAnalyticsService>();

            // Setup Engine
            this.module = new FilesTubeModule();
            // Subscribed before any configuration is applied, so failures from the first searches
            // already reach the logger.
            this.module.ExceptionOccured += OnModuleExceptionOccured;

            // Setup Configuration
            this.lookup.RegisterSectionFactory(() => new FilesTubeSection());
            // Subscribed before reading the section so later changes reach the engine; the first
            // read below applies current settings.
            this.monitor.Changed += OnConfigurationChanged;
            var configuration 
                = lookup.FindSectionById<FilesTubeSection>(FilesTubeSection.SectionId);
            this.UpdateConfiguration(configuration);
        }

        #region IModuleInfoImpl

        /// <summary>
        /// Explicit implementation, reachable only through IModuleInfo; it returns the static Id
        /// field of the same name.
        /// </summary>
        Guid IModuleInfo.Id
        {
        	get
        	{
        		return Id;
        	}
        }

        string IModuleInfo.Name
        {
        	get
        	{
        		return "FilesTube Searcher";
        	}
        }

        #endregion

        #region IDisposableImpl

        public void Dispose()
        {
            // Aborts running analyses; configuration events arriving afterwards see the null
            // module and return.
            this.module.ShutDown();
            this.module = null;
        }

        #endregion

        #region IModuleConfiguratorImpl

        SectionDescription IModuleConfigurator.GetSectionDescriptor()
        {
            // A new control is built on every request and receives this manager, giving it access
            // to VerifyKey.
            FilesTubeConfigurationControl control = new FilesTubeConfigurationControl(this);
            return new SectionDescription("FILES_TUBE", "FilesTube Searcher", control);
        }

        public bool VerifyKey(string key)
        {
            // Throws if called before Initialize or after Dispose, because the module is null
            // then.
            return module.VerifyKey(key);
        }

        #endregion

        #region Private - Configuration

        /// <summary>
        /// Locks on the instance, so two change notifications apply their settings one after the
        /// other.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnConfigurationChanged(object sender, EventArgs e)
        {
            // Changes after Dispose are ignored.
            if (this.module == null)
            {
                return;
            }
            var configuration 
                = lookup.FindSectionById<FilesTubeSection>(FilesTubeSection.SectionId);
            this.UpdateConfiguration(configuration);
        }

        private void UpdateConfiguration(FilesTubeSection configuration)
        {
            // An empty key selects the engine's built-in key.
            string key = configuration.PrivateAuthenticationKey;
            int limit = configuration.QueryLimit;
            bool caching = configuration.CacheSettings.IsEnabled;
            // Each call discards the module's current engine and its cached entries, even when the
            // values have not changed.
            this.module.SetEngineParameters(key, limit, caching);
        }

        private void OnModuleExceptionOccured(object sender, ExceptionEventArgs e)
        {
            // Every module failure is logged as fatal with the stack trace attached as UTF-8 text.
            if (logger != null)
            {
                logger.Log(Source, LogLevel.Fatal,
                    "FilesTube: " + e.Exception.Message,
                    new LogAttachment("Exception", Encoding.UTF8.GetBytes(e.Exception.StackTrace), "txt"));
            }
            if (analytics != null)
            {
                // The context is the query text or entry location passed by the module, or empty
                // when it comes through IExceptionHandler.
                analytics.RegisterException(e.Exception, e.Context);
            }
        }

        #endregion
    }
}
