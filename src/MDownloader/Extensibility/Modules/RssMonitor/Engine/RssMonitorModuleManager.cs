/*
 * Hosts the RSS channel monitor and keeps it in step with the configuration section. Initialize
 * takes its services from the container, builds the module over a repository pointcut and
 * subscribes to configuration changes. It then runs the same sync that every later change runs:
 * channels are added, removed or updated by Id, and the three check delays are set. Initialize,
 * Dispose and the change handler are synchronized on the instance, so a change event cannot
 * interleave with setup or teardown. Module exceptions go to the logger and to analytics, and Show
 * needs Initialize to have run first.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using MDownloader.Extensibility.Common;
using MDownloader.Extensibility.Components;
using MDownloader.Extensibility.Core;
using MDownloader.Extensibility.Modules.RssMonitor.Engine.Configuration;
using MDownloader.Extensibility.Modules.RssMonitor.Forms;
using MDownloader.Extensibility.Modules.RssMonitor.Forms.Configuration;
using Draridex.Commons.Analytics;
using Draridex.Commons.Configuration;
using Draridex.Commons.Forms.Options;
using Draridex.Commons.Repository;
using Draridex.Commons.Logging;
using Draridex.Commons.IoC;

namespace MDownloader.Extensibility.Modules.RssMonitor.Engine {
    /// <summary>
    /// Represents module that implements monitoring RSS channels for new
    /// entries.
    /// </summary>
    [Module]
    public sealed class RssMonitorModuleManager : IModuleManager,
                                                  IModuleInfo,
                                                  IDisposable,
                                                  IModuleConfigurator {
        /// <summary>
        /// Static, so every manager instance hands the module the same repository location.
        /// </summary>
        private static readonly RepositoryPointcut Data = new RepositoryPointcut("Channels.xml");
        private static readonly Guid Id = new Guid("{86C62012-F704-4ca0-8A5A-CED1392A8C97}");
        /// <summary>
        /// Tags log entries with the module Id and display name so they can be told apart from
        /// other sources.
        /// </summary>
        private static readonly LogSource Source = Constants.LogSource.Tag(new LogTag(Id.ToString(), "RSS Monitor"));

        /// <summary>
        /// Null before Initialize and after Dispose; the change handler relies on this to ignore
        /// late events.
        /// </summary>
        private RssMonitorModule module;
        private IConfigurationLookup lookup;
        private ILogger logger;
        private IConfigurationMonitor monitor;
        private IAnalyticsService analytics;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RssMonitorModuleManager() {}

        #region Implementation of IModuleManager

        /// <summary>
        /// Gets instance of module.
        /// </summary>
        /// <returns>Instance of <see cref="IModule"/>.</returns>
        IModule IModuleManager.GetInstance() {
            // Returns null until Initialize has run.
            return module;
        }

        /// <summary>
        /// Gets configuration interface of module.
        /// </summary>
        /// <returns>Instance of <see cref="IModuleConfigurator"/>.</returns>
        IModuleConfigurator IModuleManager.GetConfigurator() {
            return this;
        }

        /// <summary>
        /// Gets components of module.
        /// </summary>
        /// <returns>Components of module.</returns>
        IExtensibilityComponent[] IModuleManager.GetComponents() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets module icon of specified size.
        /// </summary>
        /// <param name="size">Icon size.</param>
        /// <returns>Icon of module.</returns>
        Image IModuleManager.GetIcon(Size size) {
            // The requested size is ignored; the same 32-pixel resource is always returned.
            return Resources.rss_32;
        }

        /// <summary>
        /// Gets flags of module.
        /// </summary>
        /// <returns>Flags of module.</returns>
        ModuleFlags IModuleManager.GetFlags() {
            const ModuleFlags flags = ModuleFlags.Configurable | ModuleFlags.IconProvider;
            return flags;
        }

        /// <summary>
        /// Shows monitor console.
        /// </summary>
        /// <param name="owner">Desired window owner.</param>
        /// <returns>Instance of monitor console.</returns>
        public Form Show(IWin32Window owner) {
            // Usage is recorded on every open, and analytics is only assigned in Initialize.
            analytics.RegisterFeatureUsage("modules.rssmonitor");
            var form = new RssMonitorForm(module);
            form.Show(owner);
            return form;
        }

        /// <summary>
        /// Takes the same instance lock as Dispose and OnConfigurationChanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize(IServiceContainer container) {
            var repository = container.GetService<IRepositoryService>();
            var pointcut = Data;
            module = new RssMonitorModule(repository, pointcut);
            // Subscribed before logger and analytics are fetched, which is why the handler
            // null-checks both.
            module.ExceptionOccured += OnModuleExceptionOccured;

            lookup = container.GetService<IConfigurationLookup>();
            logger = container.GetService<ILogger>();
            monitor = container.GetService<IConfigurationMonitor>();
            analytics = container.GetService<IAnalyticsService>();

            // Registered before the first FindSectionById call below.
            lookup.RegisterSectionFactory(() => new RssMonitorSection());
            // Subscribed before the initial sync; a change raised meanwhile blocks on the instance
            // lock until Initialize returns.
            monitor.Changed += OnConfigurationChanged;

            var section = lookup.FindSectionById<RssMonitorSection>(RssMonitorSection.SectionId);
            UpdateChannels(section);
            UpdateConfiguration(section);
        }

        #endregion

        #region Implementation of IModuleInfo

        /// <summary>
        /// Gets module id.
        /// </summary>
        Guid IModuleInfo.Id {
            get { return Id; }
        }

        /// <summary>
        /// Gets module name.
        /// </summary>
        string IModuleInfo.Name {
            get { return "RSS Monitor"; }
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Disposes module manager and all associated resources.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Dispose() {
            // Unsubscribing first stops new change events from reaching a module that is being
            // torn down.
            monitor.Changed -= OnConfigurationChanged;
            monitor = null;

            // The module is shut down before it is disposed.
            module.ShutDown();
            module.Dispose();
            module = null;
        }

        #endregion

        #region Implementation of IModuleConfigurator

        /// <summary>
        /// Gets section descriptor.
        /// </summary>
        /// <returns>Section descriptor.</returns>
        public SectionDescription GetSectionDescriptor() {
            // A new configuration control is created on each call.
            return new SectionDescription("RSS_MONITOR", "RSS Monitor", new RssMonitorConfigurationControl());
        }

        #endregion

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnConfigurationChanged(object sender, EventArgs e) {
            // Handles events that were already waiting on the lock when Dispose cleared the
            // module.
            if (module == null) {
                return;
            }

            var section = lookup.FindSectionById<RssMonitorSection>(RssMonitorSection.SectionId);
            UpdateChannels(section);
            UpdateConfiguration(section);
        }

        private void UpdateChannels(RssMonitorSection configuration) {
            var channels = configuration.GetRssChannels();
            var current = module.GetAvailableChannels();

            // The three queries are deferred and only run inside the loops below, in the order
            // add, remove, update. For example, with configuration channels A and B and module
            // channels B and C, A is added, C is removed and B is updated.
            var added = from channel in channels
                        where !current.Any(x => x.Id == channel.Id)
                        select new RssChannel(channel.Id) {
                            Description = channel.Description,
                            Location = new Uri(channel.Url),
                            Name = channel.Name,
                            Flags = BuildFlags(channel)
                        };

            var removed = from channel in current
                          where !channels.Any(x => x.Id == channel.Id)
                          select channel;

            // Joining on Id pairs each existing module channel with its configuration entry, so
            // the existing objects can be edited rather than replaced.
            var updated = from channel in current
                          join other in channels on channel.Id equals other.Id
                          select new {
                              Old = channel,
                              New = other
                          };

            foreach (var channel in added) {
                module.AddChannel(channel);
            }

            foreach (var channel in removed) {
                module.RemoveChannel(channel);
            }

            // The module's own channel objects are mutated in place, so any references to them
            // stay valid.
            foreach (var channel in updated) {
                channel.Old.Description = channel.New.Description;
                channel.Old.Location = new Uri(channel.New.Url);
                channel.Old.Name = channel.New.Name;
                channel.Old.Flags = BuildFlags(channel.New);
            }
        }

        private void UpdateConfiguration(RssMonitorSection configuration) {
            // All three delays are pushed on every sync, even when they are unchanged.
            module.SetChannelCheckDelay(configuration.GetChannelCheckingDelay());
            module.SetNewEntryCheckDelay(configuration.GetNewEntryCheckingDelay());
            module.SetOldEntryCheckDelay(configuration.GetOldEntryCheckingDelay());
        }

        /// <summary>
        /// ParseEntriesMode and DoNotUpdateMode are inverted into their flags, while
        /// AutomaticallyDownload maps directly. For example, ParseEntriesMode false,
        /// DoNotUpdateMode true and AutomaticallyDownload true give ParseRssLocation |
        /// AutomaticallyDownload.
        /// </summary>
        private RssChannelFlags BuildFlags(RssChannelDescription description) {
            var flags = RssChannelFlags.None;

            if (!description.ParseEntriesMode) {
                flags |= RssChannelFlags.ParseRssLocation;
            }

            if (!description.DoNotUpdateMode) {
                flags |= RssChannelFlags.UpdatePeriodically;
            }

            if (description.AutomaticallyDownload) {
                flags |= RssChannelFlags.AutomaticallyDownload;
            }

            return flags;
        }

        /// <summary>
        /// The null checks cover exceptions raised before Initialize has fetched the logger and
        /// analytics services.
        /// </summary>
        private void OnModuleExceptionOccured(object sender, ExceptionEventArgs e) {
            if (logger != null) {
                // Logged at Fatal level with a prefixed message, and the stack trace is attached
                // as UTF-8 text.
                logger.Log(
                    Source,
                    LogLevel.Fatal,
                    "RssMonitor: " + e.Exception.Message,
                    new LogAttachment("Exception", Encoding.UTF8.GetBytes(e.Exception.StackTrace), "txt")
                    );
            }

            if (analytics != null) {
                analytics.RegisterException(e.Exception, e.Context);
            }
        }
    }
}
