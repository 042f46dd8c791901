using System;
using System.IO;
using System.Reflection;
using Draridex.Commons.Analytics.Eqatec;
using Draridex.Commons.AutoUpdate.CodePlex;
using Draridex.Commons.Configuration.Impl;
using Draridex.Commons.Diagnostics.Email;
using Draridex.Commons.Downloader.History;
using Draridex.Commons.IoC;
using Draridex.Commons.IoC.Impl;
using Draridex.Commons.Logging;
using Draridex.Commons.Logging.Impl;
using Draridex.Commons.Repository;
using Draridex.Commons.Repository.Impl;
using Html.Downloader.Engine;
using Html.Downloader.Engine.Classifying;
using Html.Downloader.Engine.Configuring;
using Html.Downloader.Engine.Impl;
using MDownloader.Extensibility;
using MDownloader.Extensibility.Core;
using MDownloader.Hostings;

namespace MDownloader.Bootstrapping
{
    /// <summary>
    /// Builds the program's services over its data folder, MDownloader in the local application
    /// data folder ($XDG_DATA_HOME, by default $HOME/.local/share, under Mono). Each service is
    /// registered after those it reads when built; the module service and the engine are built on
    /// first use, so the main window can put the captcha control in the container first.
    /// </summary>
    public sealed class Bootstrapper
    {
        public const string Name = "MDownloader";
        public const string Homepage = "http://htmldownloader.codeplex.com/";
        private const string Project = "HtmlDownloader";

        public IServiceContainer InitializeServiceContainer()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MDownloader");
            // Does nothing when the folder already exists.
            Directory.CreateDirectory(folder);
            var assembly = typeof(Bootstrapper).Assembly;
            var version = assembly.GetName().Version;

            var container = new ServiceContainer();
            // Registered first, since configuration and history both store through it.
            var repository = new FolderRepositoryService(folder);
            container.RegisterService<IRepositoryService>(repository);
            var configuration = new FileBasedConfigurationService<Configuration>(repository, new RepositoryPointcut("Configuration.xml"));
            container.RegisterService(configuration);
            container.RegisterService<ILoggingManager>(new InMemoryLoggingManager());
            var history = new HistoryService(repository, new RepositoryPointcut("History.xml"), new HistoryXmlSerializer());
            // Both history lines are created before the history is registered.
            history.Create(Html.Downloader.Engine.Constants.DownloadHistoryLineId, "Downloaded");
            history.Create(Html.Downloader.Engine.Constants.UploadHistoryLineId, "Uploaded");
            container.RegisterService<IHistoryService>(history);
            container.RegisterService<IClassificationService>(new ClassificationService());
            // Built on the configuration service registered above.
            container.RegisterService<IHostingProxyProvider>(new HostingProxyProvider(configuration));
            // Given the container itself rather than single services.
            container.RegisterService<IHostingsService>(new HostingsService(container));
            var analytics = new EqatecAnalyticsService(Project);
            // Started here, at start-up, before it is registered.
            analytics.Start();
            container.RegisterService(analytics);
            // The lock file sits in the data folder, so only instances sharing that folder share
            // the lock.
            container.RegisterService(new ApplicationInfoService(Name, version, Homepage, Path.Combine(folder, "instance.lock")));
            // The same assembly version is passed to the update check as a string.
            container.RegisterService<Draridex.Commons.AutoUpdate.IAutoUpdateService>(new CodePlexRssAutoUpdateService(Project, version.ToString()));
            container.RegisterService<Draridex.Commons.Diagnostics.IFeedbackService>(new EmailFeedbackService("feedback@mdownloader.invalid"));
            container.RegisterService<IModuleService>(c => new ModuleService(assembly, c));
            container.RegisterService<IEngineService>(c => new DownloaderFactory().Create(c));
            return container;
        }
    }
}
