/*
 * Implements the engine that keeps download and upload items in a versioned XML queue and turns
 * requests on them into scheduled tasks. Public calls look up an item by the entry's id and change
 * it. They then report the change by building a fresh entry through EntryBuilder and raising it on
 * the shared events object. Starting an item asks TaskFactory for tasks for its working sources
 * and registers them with the scheduler from DownloaderBase; stopping removes every task whose
 * family is the item's id. AttachEvents wires each item to handlers, so later source, file, point
 * and link changes reschedule work or recalculate status. The configuration field is filled by
 * OnUpdateConfiguration, and the members that read it need it loaded first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Html.Downloader.Engine.Scheduling;
using Html.Downloader.Engine.Tasks;
using Html.Engine.Browsing;
using Html.Engine.Providers;
using Draridex.Commons.Configuration;
using Draridex.Commons.Configuration.Updates;
using Draridex.Commons.Downloader;
using Draridex.Commons.Downloader.History;
using Draridex.Commons.Downloader.Scheduler;
using Draridex.Commons.IoC;
using Draridex.Commons.Logging;
using Draridex.Commons.Repository;
using Draridex.Commons.Repository.Impl;
using MDownloader.Engine;
using MDownloader.Engine.Common;
using MDownloader.Engine.Configuring;
using MDownloader.Extensibility;
using MDownloader.Extensibility.Common;
using MDownloader.Hostings;
using MDownloader.Hostings.Common;
using TaskFactory = Html.Downloader.Engine.Tasks.TaskFactory;
using Configuration = Html.Downloader.Engine.Configuring.Configuration;

namespace Html.Downloader.Engine.Impl
{
    /// <summary>
    /// One object serves as the download and upload front, the deployment info, the task callback
    /// and the engine context, which is why Downloads, Uploads and GetEnvironmentContext all return
    /// this.
    /// </summary>
    internal sealed class Downloader : DownloaderBase<IDownloaderCallback, TaskBase>, IEngineService, IDeploymentInfo, IDownloaderCallback, IEngineContext, IEngineDownloading, IEngineUploading
    {
        /// <summary>
        /// Name of the stored queue document that the ItemSerializer reads and writes through the
        /// repository service.
        /// </summary>
        private static readonly RepositoryPointcut QueuePointcut = new RepositoryPointcut("Queue.xml");

        /// <summary>
        /// XSLT transforms, read from this assembly, that each rewrite a stored queue from one
        /// version to the next; the constructor chains them from version 0 up to version 4.
        /// </summary>
        private static readonly RepositoryPointcut Queue_V0_V1 = new RepositoryPointcut("Queue.V0.V1.xslt");

        private static readonly RepositoryPointcut Queue_V1_V2 = new RepositoryPointcut("Queue.V1.V2.xslt");

        private static readonly RepositoryPointcut Queue_V2_V3 = new RepositoryPointcut("Queue.V2.V3.xslt");

        private static readonly RepositoryPointcut Queue_V3_V4 = new RepositoryPointcut("Queue.V3.V4.xslt");
        private readonly EntryBuilder entryBuilder;
        private readonly IEngineEvents events;
        private readonly IEngineEventsRaiser eventsRaiser;
        /// <summary>
        /// Modules added through RegisterModule; each is started with this engine as soon as it is
        /// added.
        /// </summary>
        private readonly List<IModule> modules = new List<IModule>();
        private readonly ItemRepository items;
        private readonly IEngineTaskSchedulerListener taskSchedulerListener;
        private readonly IHostingsService serverManager;
        private readonly StatusCalculator statusCalculator;
        private readonly IHistoryBrowser history;
        private readonly IServiceContainer container;
        private readonly IHostingProxyProvider proxies;
        private readonly ILoggingManager logging;
        private readonly IConfigurationService<Configuration> configurator;
        /// <summary>
        /// Current settings snapshot, replaced as a whole by OnUpdateConfiguration and null before
        /// it first runs; Schedule, GetAlgorithms, CreateBrowser, GetColouring and the task-count
        /// logic all read it.
        /// </summary>
        private Configuration configuration;

        /// <summary>
        /// Initializes a new instance of the <see cref="Downloader" /> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public Downloader(IServiceContainer container)
        {
            this.container = container;
            configurator = container.GetService<IConfigurationService<Configuration>>();
            logging = container.GetService<ILoggingManager>();
            serverManager = container.GetService<IHostingsService>();
            proxies = container.GetService<IHostingProxyProvider>();
            history = container.GetService<IHistoryBrowser>();

            // scheduler comes from DownloaderBase and already exists here; the entry builder, the
            // status calculator and the listener all share that one instance.
            entryBuilder = new EntryBuilder(this.container, scheduler);
            statusCalculator = new StatusCalculator(scheduler);
            // events and eventsRaiser are the same object: callers subscribe through the first
            // view, and this class fires every item event through the second.
            events = new DownloaderEvents();
            eventsRaiser = (IEngineEventsRaiser) events;
            taskSchedulerListener = new DownloaderTaskSchedulerListener(scheduler, eventsRaiser, entryBuilder);
            var repositories = container.GetService<IRepositoryService>();
            // The update transforms are read from resources embedded in this assembly, while the
            // queue itself is stored through the repositories service.
            var cache = new AssemblyRepositoryService(GetType().Assembly);
            var serializer = new ItemSerializer(repositories, QueuePointcut);
            // The serializer is given 0 as default and 4 as current version, and each AddUpdater
            // below covers one step, so a queue stored at version 2 is covered by the 2-to-3 and
            // 3-to-4 transforms.
            serializer.SetDefaultVersion(0);
            serializer.SetCurrentVersion(4);
            serializer.AddUpdater(0, 1, new XsltUpdater(cache.GetReadStream(Queue_V0_V1)));
            serializer.AddUpdater(1, 2, new XsltUpdater(cache.GetReadStream(Queue_V1_V2)));
            serializer.AddUpdater(2, 3, new XsltUpdater(cache.GetReadStream(Queue_V2_V3)));
            serializer.AddUpdater(3, 4, new XsltUpdater(cache.GetReadStream(Queue_V3_V4)));

            // The single store for both DownloadItem and UploadItem objects, keyed by Guid; every
            // public method finds its item here through the entry's Id.
            items = new ItemRepository(serializer);
        }

        /// <summary>
        /// Gets the user events.
        /// </summary>
        /// <value>The user events.</value>
        public IEngineEvents Events
        {
            get { return events; }
        }

        /// <summary>
        /// Gets the user downloads.
        /// </summary>
        /// <value>The user downloads.</value>
        public IEngineDownloading Downloads
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the user uploads.
        /// </summary>
        /// <value>The user uploads.</value>
        public IEngineUploading Uploads
        {
            get { return this; }
        }

        /// <summary>
        /// Merges the sources.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public DownloadEntry MergeSources(DownloadEntry source, DownloadEntry destination)
        {
            // Sources are moved by building new ItemResource objects owned by destinationItem. The same resource
            // instance is not shared between items.
            var sourceItem = items.Get<DownloadItem>(source.Id);
            var destinationItem = items.Get<DownloadItem>(destination.Id);

            // RemoveSource is called on sourceItem while its sources are enumerated. This depends on
            // GetSources returning a snapshot array, as its use with .Length elsewhere suggests.
            foreach (var resource in sourceItem.GetSources())
            {
                sourceItem.RemoveSource(resource);
                destinationItem.AddSource(new ItemResource(destinationItem, resource.Id, resource.Provider, resource.Name, resource.Size, resource.Location, resource.Origin));
            }

            // sourceItem is removed from the repository before its handlers are detached. DetachEvents then
            // raises OnItemRemoved for sourceItem.
            items.Remove(sourceItem.Id);
            
            DetachEvents(sourceItem);

            // The entry is built after the move, so it lists the destination's earlier sources
            // together with the ones just taken over.
            return entryBuilder.BuildEntry(destinationItem);
        }

        /// <summary>
        /// Removes the source.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="source">The source.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public DownloadEntry RemoveSource(DownloadEntry entry, Resource source)
        {
            DownloadItem item = items.Get<DownloadItem>(entry.Id);
            ItemResource resource = item.GetSource(source.Id);

            item.RemoveSource(resource);

            // An entry is built twice: one goes to event subscribers and a separate one is
            // returned to the caller.
            eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(item));

            return entryBuilder.BuildEntry(item);
        }

        /// <summary>
        /// Enables the source.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="source">The source.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public DownloadEntry EnableSource(DownloadEntry entry, Resource source)
        {
            DownloadItem item = items.Get<DownloadItem>(entry.Id);
            ItemResource resource = item.GetSource(source.Id);

            // The item's own status is derived again by the status calculator from its sources and
            // stored before the change is reported.
            resource.Status = ResourceStatus.Working;
            item.Status = statusCalculator.CalculateStatus(item);

            eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(item));

            return entryBuilder.BuildEntry(item);
        }

        /// <summary>
        /// Disables the source.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="source">The source.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public DownloadEntry DisableSource(DownloadEntry entry, Resource source)
        {
            DownloadItem item = items.Get<DownloadItem>(entry.Id);
            ItemResource resource = item.GetSource(source.Id);

            // Same flow as EnableSource with Disabled; whether the item stays active depends on
            // what CalculateStatus derives from the sources left.
            resource.Status = ResourceStatus.Disabled;
            item.Status = statusCalculator.CalculateStatus(item);

            eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(item));

            return entryBuilder.BuildEntry(item);
        }

        /// <summary>
        /// Sets the name.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="name">The name.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void SetName(DownloadEntry entry, string name)
        {
            DownloadItem item = items.Get<DownloadItem>(entry.Id);

            // A null lookup is ignored, so renaming an entry that was removed meanwhile does
            // nothing and raises no event.
            if (item != null)
            {
                item.Name = name;
                eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(item));
            }
        }

        /// <summary>
        /// Sets the priority.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="priority">The priority.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void SetPriority(DownloadEntry entry, DownloadPriority priority)
        {
            DownloadItem item = items.Get<DownloadItem>(entry.Id);

            if (item != null)
            {
                // Priority is only stored and reported here; no task is rescheduled by this
                // method.
                item.Priority = priority;

                eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(item));
            }
        }

        /// <summary>
        /// Starts the specified entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        public void Start(Entry entry)
        {
            // An entry that is neither a DownloadEntry nor an UploadEntry fails both checks and
            // nothing happens.
            if (entry is DownloadEntry) Start(items.Get<DownloadItem>(entry.Id));
            if (entry is UploadEntry) Start(items.Get<UploadItem>(entry.Id));
        }

        void Start(DownloadItem item)
        {
            // Providers are cleared outside the item lock and before the status check, so this
            // runs even when the item turns out to be running already.
            item.ClearProviders();

            // A finished item is restarted from scratch: its output is reset and its file name
            // cleared, so the new run writes a fresh file.
            if (item.Status == DownloadStatus.Finished)
            {
                item.Output.Reset();
                item.Output.SetFilename(string.Empty);
            }

            // Failed and Finished items become Stopped and this is reported before any task is
            // registered, so observers see the reset ahead of the new run.
            if (item.Status == DownloadStatus.Failed || item.Status == DownloadStatus.Finished)
            {
                item.Status = DownloadStatus.Stopped;

                eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(item));
            }

            Start(item, item.GetSources());
        }

        void Start(DownloadItem item, params ItemResource[] sources)
        {
            // Stop takes the same lock, so a status check plus registration here and a task
            // removal there cannot interleave on one item.
            lock (item)
            {
                // An item already Downloading or Queued is left alone, so a second Start does not
                // register a duplicate set of tasks.
                if (item.Status == DownloadStatus.Downloading || item.Status == DownloadStatus.Queued)
                    return;

                Schedule(sources);
            }
        }

        /// <summary>
        /// Sources that are not Working are dropped before any task is built, so a disabled source
        /// gets no tasks even when passed in directly, as OnItemSourceAdded does.
        /// </summary>
        void Schedule(params ItemResource[] sources)
        {
            var hostingProxyProvider = new HostingProxyProvider(configurator);
            var taskFactory = new TaskFactory(container.GetService<Draridex.Commons.Analytics.IAnalyticsService>());
            var filtered = sources.Where(x => x.Status == ResourceStatus.Working).ToArray();
            var hostings = serverManager.GetAvailableProviders();
            // Three task sets are built from the same filtered sources and available hostings:
            // direct tasks, tasks that go through HostingProxyProvider, and aggregate tasks; all
            // three are registered below.
            var taskCollection = taskFactory.CreateDownloadTasks(configuration.Connections, filtered, hostings);
            var proxyTasks = taskFactory.CreateDownloadViaProxyTasks(configuration.Connections, filtered, hostings, hostingProxyProvider);
            var aggregateTasks = taskFactory.CreateAggregateTasks(configuration.Connections, filtered, hostings, hostingProxyProvider);

            scheduler.Register(taskCollection.ToArray());
            scheduler.Register(proxyTasks.ToArray());
            scheduler.Register(aggregateTasks.ToArray());
        }

        void Start(UploadItem item)
        {
            lock (item)
            {
                // Unlike a download, a Finished upload is not restarted: Working, Queued and
                // Finished all return without scheduling.
                if (item.Status == UploadStatus.Working || item.Status == UploadStatus.Queued || item.Status == UploadStatus.Finished)
                    return;

                Schedule(item);
            }
        }

        void Schedule(UploadItem item)
        {
            var taskFactory = new TaskFactory(container.GetService<Draridex.Commons.Analytics.IAnalyticsService>());
            var hostings = serverManager.GetAvailableProviders();
            // Upload tasks are built for the whole item at once rather than source by source as
            // for downloads.
            var taskCollection = taskFactory.CreateUploadTasks(configuration.Connections, item, hostings);

            scheduler.Register(taskCollection.ToArray());
        }

        /// <summary>
        /// Stops the specified entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        public void Stop(Entry entry)
        {
            // As in Start(Entry), the runtime type of the entry picks the download or the upload
            // overload.
            if (entry is DownloadEntry) Stop(items.Get<DownloadItem>(entry.Id));
            if (entry is UploadEntry) Stop(items.Get<UploadItem>(entry.Id));
        }

        void Stop(DownloadItem item)
        {
            lock (item)
            {
                // Only an active item has tasks to remove; a stopped, failed or finished item
                // returns untouched and its output is not flushed.
                if (item.Status != DownloadStatus.Downloading && item.Status != DownloadStatus.Queued)
                    return;

                // Task families are item ids, the same key OnGetNumberOfConcurrentlyExecutedTasks
                // looks up in the repository, so this removes every task of the item.
                scheduler.RemoveTasksByTaskFamily(item.Id);

                item.ClearProviders();

                // Output is flushed after the tasks are gone and before the lock is released.
                item.Output.Flush();
            }
        }

        void Stop(UploadItem item)
        {
            lock (item)
            {
                if (item.Status != UploadStatus.Working && item.Status != UploadStatus.Queued)
                    return;

                scheduler.RemoveTasksByTaskFamily(item.Id);
            }
        }

        /// <summary>
        /// Gets all entries.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <returns>Entry[].</returns>
        public Entry[] GetAllEntries(EntryDirection direction)
        {
            // Each half takes its own snapshot of the repository; Download | Upload returns both
            // kinds, and a value with neither flag returns an empty array.
            IEnumerable<Entry> downloads = items.ToArray().OfType<DownloadItem>()
                .Where(item => (direction & EntryDirection.Download) == EntryDirection.Download)
                .Select(item => entryBuilder.BuildEntry(item));

            IEnumerable<Entry> uploads = items.ToArray().OfType<UploadItem>()
                .Where(item => (direction & EntryDirection.Upload) == EntryDirection.Upload)
                .Select(item => entryBuilder.BuildEntry(item));

            // Union also drops entries that compare equal, rather than only joining the two
            // sequences.
            return downloads.Union(uploads).ToArray();
        }

        /// <summary>
        /// Gets the similar items.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="mode">The mode.</param>
        /// <returns>MDownloader.Engine.Common.DownloadEntry[].</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public DownloadEntry[] GetSimilarItems(DownloadEntry entry, ItemSimilarityMode mode)
        {
            // ItemMerger compares the item against every download in a snapshot of the repository,
            // and each match is turned into an entry.
            var item = items.Get<DownloadItem>(entry.Id);
            var merger = new ItemMerger();

            var queryable = merger
                .GetSimilarItems(items.ToArray().OfType<DownloadItem>(), item, mode)
                .Select(found => entryBuilder.BuildEntry(found));

            return queryable.ToArray();
        }

        /// <summary>
        /// Gets the similar items.
        /// </summary>
        /// <param name="resource">The resource.</param>
        /// <param name="mode">The mode.</param>
        /// <returns>MDownloader.Engine.Common.DownloadEntry[].</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public DownloadEntry[] GetSimilarItems(Resource resource, ItemSimilarityMode mode)
        {
            var merger = new ItemMerger();

            var queryable = merger
                .GetSimilarItems(items.ToArray().OfType<DownloadItem>(), resource, mode)
                .Select(found => entryBuilder.BuildEntry(found));

            return queryable.ToArray();
        }

        /// <summary>
        /// Gets the details.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <returns>EntryDetails.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public DownloadEntryDetails GetDetails(DownloadEntry entry)
        {
            DownloadItem item = items.Get<DownloadItem>(entry.Id);

            // A missing item yields null details instead of an exception.
            if (item == null) return null;

            return entryBuilder.BuildDetails(item);
        }

        /// <summary>
        /// Removes the specified entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Remove(DownloadEntry entry)
        {
            DownloadItem item = items.Get<DownloadItem>(entry.Id);

            if (item != null)
            {
                // Tasks are stopped before the output is removed and the item dropped;
                // DetachEvents comes last and raises the removal event.
                Stop(item);

                item.Output.Remove();

                items.Remove(item.Id);

                DetachEvents(item);
            }
        }

        /// <summary>
        /// Removes the all finished.
        /// </summary>
        /// <param name="direction">The direction.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveAllFinished(EntryDirection direction)
        {
            if ((direction & EntryDirection.Download) == EntryDirection.Download)
            {
                // For these items Stop returns at once, since Finished is neither Downloading nor
                // Queued; each is then removed and detached, which raises OnItemRemoved.
                var downloads = items.ToArray().OfType<DownloadItem>().Where(item => item.Status == DownloadStatus.Finished);

                foreach (var item in downloads.ToArray())
                {
                    Stop(item);
                    items.Remove(item.Id);

                    DetachEvents(item);
                }
            }

            if ((direction & EntryDirection.Upload) == EntryDirection.Upload)
            {
                // Same pass for uploads: only items whose status is Finished are removed.
                var uploads = items.ToArray().OfType<UploadItem>().Where(item => item.Status == UploadStatus.Finished);

                foreach (var item in uploads.ToArray())
                {
                    Stop(item);
                    items.Remove(item.Id);

                    DetachEvents(item);
                }
            }
        }

        /// <summary>
        /// Registers the module.
        /// </summary>
        /// <param name="module">The module.</param>
        public void RegisterModule(IModule module)
        {
            // The module is kept in the list before it is started, and Start receives this engine
            // as its context.
            modules.Add(module);
            module.Start(this);
        }

        /// <summary>
        /// Clears the ouput.
        /// </summary>
        /// <param name="entry">The entry.</param>
        public void ClearOuput(DownloadEntry entry)
        {
            DownloadItem item = items.Get<DownloadItem>(entry.Id);

            if (item != null)
            {
                // Reset comes before CleanUp, and the change is reported afterwards so listeners
                // see the cleared output.
                item.Output.Reset();
                item.Output.CleanUp();

                eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(item));
            }
        }

        /// <summary>
        /// Saves the output as.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="destination">The destination.</param>
        public void SaveOutputAs(DownloadEntry entry, string destination)
        {
            DownloadItem item = items.Get<DownloadItem>(entry.Id);

            // Saving a copy changes nothing on the item, so no change event is raised.
            if (item != null)
                item.Output.SaveAs(destination);
        }

        /// <summary>
        /// Relocates to.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="destination">The destination.</param>
        public void RelocateTo(DownloadEntry entry, string destination)
        {
            DownloadItem item = items.Get<DownloadItem>(entry.Id);
            if (item != null)
            {
                // The item's Location is set before the output is moved; no change event is raised
                // here.
                item.Location = destination;
                item.Output.RelocateTo(destination);
            }
        }

        /// <summary>
        /// Sets the order.
        /// </summary>
        /// <param name="order">The order.</param>
        public void SetOrder(DownloadEntry[] order)
        {
            // Indexes are 1-based and follow array position: entries A, B, C get 1, 2 and 3. An id
            // that is not found leaves its number unused, so with B missing A gets 1 and C gets 3.
            for (int i = 0; i < order.Length; i++)
            {
                var item = items.Get<DownloadItem>(order[i].Id);

                if (item != null)
                    item.Index = i + 1;
            }
        }

        /// <summary>
        /// Determines whether [is beep on captcha enabled].
        /// </summary>
        /// <returns><c>true</c> if [is beep on captcha enabled]; otherwise, <c>false</c>.</returns>
        public bool IsBeepOnCaptchaEnabled()
        {
            return configuration.General.BeepOnCaptcha;
        }

        /// <summary>
        /// Gets the colouring.
        /// </summary>
        /// <returns>Dictionary&lt;DownloadStatus, Color&gt;.</returns>
        public IDictionary<DownloadStatus, System.Drawing.Color> GetColouring()
        {
            // Each of the six download statuses is looked up by its upper-case name in the general
            // settings; the dictionary is rebuilt on every call from the current configuration.
            return new Dictionary<DownloadStatus, System.Drawing.Color>
            {
                { DownloadStatus.Downloading, configuration.General.GetColorForStatus("DOWNLOADING") },
                { DownloadStatus.Failed, configuration.General.GetColorForStatus("FAILED") },
                { DownloadStatus.Finished, configuration.General.GetColorForStatus("FINISHED") },
                { DownloadStatus.Queued, configuration.General.GetColorForStatus("QUEUED") },
                { DownloadStatus.Stopped, configuration.General.GetColorForStatus("STOPPED") },
                { DownloadStatus.Removed, configuration.General.GetColorForStatus("REMOVED") }
            };
        }

        /// <summary>
        /// Creates the specified specification.
        /// </summary>
        /// <param name="specification">The specification.</param>
        /// <returns>MDownloader.Engine.Common.UploadEntry.</returns>
        public UploadEntry Create(UploadEntrySpecification specification)
        {
            // Each upload item gets a fresh Guid, which is also the family its tasks are
            // registered under.
            var item = new UploadItem(Guid.NewGuid(), specification.Name);

            foreach (UploadFile uploadFile in specification.GetFiles())
                item.AddFile(uploadFile);

            // Points keep only the ids of the point, its provider and its account.
            foreach (UploadPoint point in specification.GetPoints())
                item.AddPoint(new UploadItemPoint(point.Id, point.Provider.Id, point.Account.Id));

            // Files and points are added before AttachEvents, so their add handlers are not yet
            // subscribed; observers get a single OnItemAdded with the complete item.
            items.Add(item);

            AttachEvents(item);

            return entryBuilder.BuildEntry(item);
        }

        /// <summary>
        /// Removes the specified entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Remove(UploadEntry entry)
        {
            UploadItem item = items.Get<UploadItem>(entry.Id);

            if (item != null)
            {
                Stop(item);

                items.Remove(item.Id);

                DetachEvents(item);
            }
        }

        /// <summary>
        /// Adds the file.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="file">The file.</param>
        public void AddFile(UploadEntry entry, UploadFile file)
        {
            // The entry must refer to an existing upload item; the lookup result is used without a
            // null check.
            UploadItem item = items.Get<UploadItem>(entry.Id);
            item.AddFile(file);
        }

        /// <summary>
        /// Removes the file.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="file">The file.</param>
        public void RemoveFile(UploadEntry entry, UploadFile file)
        {
            UploadItem item = items.Get<UploadItem>(entry.Id);
            // Files, like points below, are removed by id rather than by object.
            item.RemoveFile(file.Id);
        }

        /// <summary>
        /// Adds the point.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="point">The point.</param>
        public void AddPoint(UploadEntry entry, UploadPoint point)
        {
            UploadItem item = items.Get<UploadItem>(entry.Id);
            item.AddPoint(new UploadItemPoint(point.Id, point.Provider.Id, point.Account.Id));
        }

        /// <summary>
        /// Removes the point.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="point">The point.</param>
        public void RemovePoint(UploadEntry entry, UploadPoint point)
        {
            UploadItem item = items.Get<UploadItem>(entry.Id);
            item.RemovePoint(point.Id);
        }

        /// <summary>
        /// Starts the specified entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        public void Start(UploadEntry entry)
        {
            // Same effect as Start(Entry) given an UploadEntry.
            UploadItem item = items.Get<UploadItem>(entry.Id);
            Start(item);
        }

        /// <summary>
        /// Stops the specified entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        public void Stop(UploadEntry entry)
        {
            UploadItem item = items.Get<UploadItem>(entry.Id);
            Stop(item);
        }

        /// <summary>
        /// Subscribes the engine to the item's change events and then announces the item;
        /// IndexChanged shares the generic OnItemChanged handler.
        /// </summary>
        private void AttachEvents(DownloadItem item)
        {
            item.IndexChanged += OnItemChanged;
            item.ProgressChanged += OnItemProgressChanged;
            item.SizeChanged += OnItemSizeChanged;
            item.SourceAdded += OnItemSourceAdded;
            item.SourceChanged += OnItemSourceChanged;
            item.SourceRemoved += OnItemSourceRemoved;

            eventsRaiser.OnItemAdded(entryBuilder.BuildEntry(item));
        }

        private void AttachEvents(UploadItem item)
        {
            item.FileAdded += OnItemFileAdded;
            item.FileRemoved += OnItemFileRemoved;
            item.PointAdded += OnItemPointAdded;
            item.PointRemoved += OnItemPointRemoved;
            item.LinkAdded += OnItemLinkAdded;
            item.LinkChanged += OnItemLinkChanged;
            item.LinkRemoved += OnItemLinkRemoved;

            eventsRaiser.OnItemAdded(entryBuilder.BuildEntry(item));
        }

        /// <summary>
        /// Must remove exactly the handlers AttachEvents added, so a removed item no longer reaches
        /// the engine; the removal event is raised last.
        /// </summary>
        private void DetachEvents(DownloadItem item)
        {
            item.IndexChanged -= OnItemChanged;
            item.ProgressChanged -= OnItemProgressChanged;
            item.SizeChanged -= OnItemSizeChanged;
            item.SourceAdded -= OnItemSourceAdded;
            item.SourceChanged -= OnItemSourceChanged;
            item.SourceRemoved -= OnItemSourceRemoved;

            eventsRaiser.OnItemRemoved(entryBuilder.BuildEntry(item));
        }

        private void DetachEvents(UploadItem item)
        {
            item.FileAdded -= OnItemFileAdded;
            item.FileRemoved -= OnItemFileRemoved;
            item.PointAdded -= OnItemPointAdded;
            item.PointRemoved -= OnItemPointRemoved;
            item.LinkAdded -= OnItemLinkAdded;
            item.LinkChanged -= OnItemLinkChanged;
            item.LinkRemoved -= OnItemLinkRemoved;

            eventsRaiser.OnItemRemoved(entryBuilder.BuildEntry(item));
        }

        /// <summary>
        /// Gets the algorithms.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <returns>ITaskSchedulerAlgorithm&lt;TaskBase&gt;[].</returns>
        protected override ITaskSchedulerAlgorithm<TaskBase>[] GetAlgorithms(TaskSchedulerAlgorithmScope scope)
        {
            // Configured order of algorithm ids; a sortable algorithm's position in this list
            // becomes its sort key.
            List<Guid> order = configuration.Scheduler.GetAlgorithmsOrder().ToList();

            ITaskSchedulerAlgorithm<TaskBase>[] sortable =
            {
                new ProvidersNominalSpeedAlgorithm(serverManager.GetAvailableProviders()),
                new ProvidersOrderAlgorithm(configuration),
                new TaskAvailabilityAlgorithm(),
                new TaskPriorityAlgorithm(),
                new IndexSchedulerAlgorithm()
            };

            // WorkingSchedulerAlgorithm is never reordered and always comes first.
            ITaskSchedulerAlgorithm<TaskBase>[] @fixed =
            {
                new WorkingSchedulerAlgorithm()
            };

            // An unlisted id gets key 100. Example: if the order lists TaskPriorityAlgorithm then
            // IndexSchedulerAlgorithm, they get 0 and 1 and the other three 100; OrderBy is
            // stable, so the result is Working, TaskPriority, Index, then ProvidersNominalSpeed,
            // ProvidersOrder, TaskAvailability.
            return @fixed.Concat(sortable.OrderBy(x => order.IndexOf(x.Id) < 0 ? 100 : order.IndexOf(x.Id))).ToArray();
        }

        ITaskSchedulerAlgorithmInfo[] IDeploymentInfo.GetAvailableTaskSchedulerAlgorithms()
        {
            // Lists the same five sortable algorithms as GetAlgorithms, without the fixed one; a
            // new sortable algorithm has to be added in both places to be both offered and used.
            return new ITaskSchedulerAlgorithmInfo[]
            {
                new ProvidersNominalSpeedAlgorithm(serverManager.GetAvailableProviders()),
                new ProvidersOrderAlgorithm(configuration),
                new TaskAvailabilityAlgorithm(),
                new TaskPriorityAlgorithm(),
                new IndexSchedulerAlgorithm()
            };
        }

        IHostingInfo[] IDeploymentInfo.GetAvailableFileHostingProviders()
        {
            return serverManager.GetAvailableProviders();
        }

        /// <summary>
        /// Log calls pass straight to the logging manager with source, level and attachments
        /// unchanged.
        /// </summary>
        void ILogger.Log(LogSource source, LogLevel level, string message, params LogAttachment[] attachments)
        {
            logging.Log(source, level, message, attachments);
        }

        IHostingsService IDownloaderCallback.GetGateway()
        {
            // The gateway handed to callers is the same hosting service used for scheduling.
            return serverManager;
        }

        IBrowser IEngineContext.CreateBrowser(TimeSpan? timeout)
        {
            // A new browser is created on each call; a null timeout is passed through as given.
            var browser = new Browser();

            browser.Configuration.TimeOut = timeout;

            // A proxy is set only in the OnlyViaProxy mode, and then only the first configured
            // proxy is used; with none defined the browser connects directly.
            if (configuration.Connections.ProxyPreferences == ConnectionsSection.Preferences.OnlyViaProxy)
            {
                var definition = configuration.Connections.GetProxies().FirstOrDefault();

                if (definition != null)
                {
                    browser.Configuration.SetProxy(definition.Address, definition.Port);
                    browser.Configuration.SetProxyCredentials(definition.Username, definition.Password);
                }
            }

            return browser;
        }

        ProviderInfo[] IEngineContext.GetAvailableProviders()
        {
            // Providers are exposed with ProviderFlag.None; no flags are derived from the hosting.
            var infos = serverManager.GetAvailableProviders().Select(provider => new ProviderInfo(provider.Id, provider.Name, ProviderFlag.None));

            return infos.ToArray();
        }

        /// <summary>
        /// Classifies the specified location.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns>ProviderInfo.</returns>
        public ProviderInfo Classify(Uri location)
        {
            // The hosting service classifies by the URI's string form; when nothing matches, null
            // is returned.
            IHostingInfo definition = serverManager.Classify(location.ToString());

            if (definition == null) return null;

            return new ProviderInfo(definition.Id, definition.Name, ProviderFlag.None);
        }

        /// <summary>
        /// Analyzes the specified provider.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="location">The location.</param>
        /// <returns>Resource.</returns>
        public Resource Analyze(ProviderInfo provider, Uri location)
        {
            try
            {
                IHostingInfo info = serverManager.GetProviderById(provider.Id);
                TaskFactory factory = new TaskFactory(container.GetService<Draridex.Commons.Analytics.IAnalyticsService>());
                var analyzeTask = factory.CreateGetResourceMetadataTask(configuration.Connections, info, location, proxies);
                // The metadata task runs through the scheduler with a one-minute limit; a null
                // result and any thrown exception both end as a null return, so callers cannot
                // tell the two apart.
                var result = scheduler.Execute<IDownloaderCallback, TaskBase, GetResourceMetadataTask, GetResourceMetadataTask.Result>(analyzeTask, TimeSpan.FromMinutes(1));

                if (result == null)
                    return null;

                // The resource keeps the caller's provider id and location, takes name and size
                // from the result, and starts as Working.
                var resource = new Resource(provider.Id, result.Name, result.Size, location, ResourceStatus.Working);
                
                return resource;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Queues the specified specification.
        /// </summary>
        /// <param name="specification">The specification.</param>
        /// <param name="resources">The resources.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        void IEngineContext.Queue(ResourceQueueSpecification specification, Resource[] resources)
        {
            // Without a specification origin, the item and its sources are all marked Manual with
            // an empty description.
            var origin = new ItemOrigin("Manual", string.Empty);
            ItemOrigin sourceOrigin = origin;

            if (specification.Origin != null)
            {
                origin = new ItemOrigin(specification.Origin.Code, specification.Origin.Description);
                // origin gets the keywords while sourceOrigin stays without them. sourceOrigin is the origin
                // stored on each source.
                sourceOrigin = new ItemOrigin(specification.Origin.Code, specification.Origin.Description);

                foreach (string keyword in specification.Origin.Keywords)
                    origin.AddKeyword(keyword);
            }

            var merger = new ItemMerger();
            // For each resource the downloads ItemMerger finds similar are kept; when a folder is
            // given only items in that folder count, and a null or empty folder accepts any.
            var similarities = from resource in resources select new {resource, similar = merger.GetSimilarItems(items.ToArray().OfType<DownloadItem>(), resource, ItemSimilarityMode.All).Where(item => string.IsNullOrEmpty(specification.Folder) || item.Folder == specification.Folder)}
                ;
            // The query is lazy, so each use below runs the similarity search again over a fresh
            // snapshot.
            var merge = from similarity in similarities select similarity.similar.ToArray();

            // A merge happens only when every resource has exactly one similar item and all are
            // the same item. Two resources both matching X go into X; if one matches nothing, or
            // two items, or they match X and Y, a new item is made. With no resources the distinct
            // count is 0, so an empty item is created.
            if (merge.Any(x => x.Length != 1) || merge.SelectMany(x => x).Select(x => x.Id).Distinct().Count() != 1)
            {
                // The name is normalized, a null folder becomes empty, and the item carries origin
                // with its keywords.
                var name = ResourceHelper.NormalizeName(specification.Name);
                var folder = specification.Folder ?? string.Empty;
                var item = new DownloadItem(Guid.NewGuid(), name, origin) {Folder = folder};
                // Each source gets a new Guid and sourceOrigin, and is bound to the new item as
                // its owner.
                var sources = from resource in resources
                    select new ItemResource(item, Guid.NewGuid(), resource.Provider, resource.Name, resource.Size, resource.Location, sourceOrigin);

                foreach (var source in sources)
                    item.AddSource(source);

                // Sources are already in place before AttachEvents, so OnItemSourceAdded is not
                // yet subscribed and observers get one OnItemAdded carrying all sources.
                items.Add(item);

                AttachEvents(item);

                // Starting is automatic when either the general setting or the specification asks
                // for it.
                if (configuration.General.StartDownloadingAddedItem || specification.Autostart)
                    Start(item);
            }
            else
            {
                // Every array here holds the same single item, so the first element is that item.
                var existingItem = merge.SelectMany(x=>x).FirstOrDefault();
                var sources = from resource in resources
                    select new ItemResource(existingItem, Guid.NewGuid(), resource.Provider, resource.Name, resource.Size, resource.Location, sourceOrigin);

                // Sources go onto an item that is already in the repository and attached; no new
                // item and no OnItemAdded result.
                foreach (var source in sources)
                    existingItem.AddSource(source);
            }
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            var item = (DownloadItem) sender;
            var entry = entryBuilder.BuildEntry(item);

            // BuildEntry may return null, in which case the event is skipped; every item handler
            // below keeps this guard.
            if (entry != null) eventsRaiser.OnItemChanged(entry);
        }

        private void OnItemProgressChanged(object sender, EventArgs e)
        {
            var item = (DownloadItem) sender;
            var entry = entryBuilder.BuildEntry(item);

            if (entry != null) eventsRaiser.OnItemProgressChanged(entry);
        }

        private void OnItemSizeChanged(object sender, EventArgs e)
        {
            var item = (DownloadItem) sender;
            var entry = entryBuilder.BuildEntry(item);

            if (entry != null) eventsRaiser.OnItemChanged(entry);
        }

        /// <summary>
        /// A source added to an active item is scheduled at once so it joins the running download;
        /// Schedule still drops it if it is not Working.
        /// </summary>
        private void OnItemSourceAdded(object sender, ItemResourceEventArgs e)
        {
            var item = (DownloadItem) sender;
            var entry = entryBuilder.BuildEntry(item);

            if (entry != null)
            {
                eventsRaiser.OnItemChanged(entry);

                if (item.Status == DownloadStatus.Downloading || item.Status == DownloadStatus.Queued)
                {
                    Schedule(e.Source);
                }
            }
        }

        private void OnItemSourceChanged(object sender, ItemResourceEventArgs e)
        {
            var item = (DownloadItem) sender;
            var entry = entryBuilder.BuildEntry(item);

            if (entry != null)
            {
                eventsRaiser.OnItemChanged(entry);

                // A re-enabled source is scheduled only if the item is working and holds no task
                // for it yet, so the same source never gets a second set of tasks.
                if (e.Source.Status == ResourceStatus.Working && item.IsWorking() && !item.ContainsTask(e.Source))
                {
                    Schedule(e.Source);
                }

                // Disabling removes only this source's tasks; tasks of the other sources keep
                // running.
                if (e.Source.Status == ResourceStatus.Disabled && item.ContainsTask(e.Source))
                {
                    foreach (ITaskInfo taskInfo in item.GetTasks(e.Source))
                        scheduler.RemoveTask(taskInfo);
                }
            }
        }

        private void OnItemSourceRemoved(object sender, ItemResourceEventArgs e)
        {
            var item = (DownloadItem) sender;
            var entry = entryBuilder.BuildEntry(item);

            if (entry != null) 
                eventsRaiser.OnItemChanged(entry);

            // Losing the last source stops the item; Stop itself returns early if the item was not
            // active.
            if (entry != null && item.GetSources().Length == 0) 
                Stop(item);
        }

        private void OnItemFileAdded(object sender, ObjectEventArgs<UploadFile> e)
        {
            var item = (UploadItem) sender;
            // Every upload handler recalculates the status before reporting, so the entry it
            // raises carries the new status.
            item.Status = statusCalculator.CalculateStatus(item);

            var entry = entryBuilder.BuildEntry(item);
            if (entry != null) eventsRaiser.OnItemChanged(entry);
        }

        private void OnItemFileRemoved(object sender, ObjectEventArgs<UploadFile> e)
        {
            var item = (UploadItem) sender;
            item.Status = statusCalculator.CalculateStatus(item);

            var entry = entryBuilder.BuildEntry(item);
            if (entry != null) eventsRaiser.OnItemChanged(entry);
        }

        private void OnItemPointAdded(object sender, ObjectEventArgs<UploadItemPoint> e)
        {
            var item = (UploadItem) sender;
            item.Status = statusCalculator.CalculateStatus(item);

            var entry = entryBuilder.BuildEntry(item);
            if (entry != null) eventsRaiser.OnItemChanged(entry);
        }

        private void OnItemPointRemoved(object sender, ObjectEventArgs<UploadItemPoint> e)
        {
            var item = (UploadItem) sender;
            item.Status = statusCalculator.CalculateStatus(item);

            var entry = entryBuilder.BuildEntry(item);
            if (entry != null) eventsRaiser.OnItemChanged(entry);
        }

        private void OnItemLinkAdded(object sender, ObjectEventArgs<UploadItemLink> e)
        {
            var item = (UploadItem) sender;
            item.Status = statusCalculator.CalculateStatus(item);

            var entry = entryBuilder.BuildEntry(item);
            if (entry != null) eventsRaiser.OnItemChanged(entry);
        }

        private void OnItemLinkChanged(object sender, ObjectEventArgs<UploadItemLink> e)
        {
            var item = (UploadItem) sender;
            item.Status = statusCalculator.CalculateStatus(item);

            var entry = entryBuilder.BuildEntry(item);
            if (entry != null) eventsRaiser.OnItemChanged(entry);
        }

        private void OnItemLinkRemoved(object sender, ObjectEventArgs<UploadItemLink> e)
        {
            var item = (UploadItem)sender;
            item.Status = statusCalculator.CalculateStatus(item);

            var entry = entryBuilder.BuildEntry(item);
            if (entry != null) eventsRaiser.OnItemChanged(entry);
        }

        /// <summary>
        /// Called when [tick].
        /// </summary>
        protected override void OnTick()
        {
            // Each tick reports every upload still uploading, which keeps its progress current for
            // observers; downloads are not refreshed here.
            foreach (var upload in items.ToArray().OfType<UploadItem>())
            {
                if (upload.IsUploading())
                {
                    eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(upload));
                }
            }

            // A full garbage collection is forced on every tick.
            GC.Collect();
        }

        /// <summary>
        /// Called when [get number of concurrently executed tasks].
        /// </summary>
        /// <param name="family">The family.</param>
        /// <returns>System.Int32.</returns>
        protected override int OnGetNumberOfConcurrentlyExecutedTasks(Guid family)
        {
            // family is an item id; a family not found in the repository is allowed one task.
            if (items.Contains(family))
            {
                Item item = items.Get<Item>(family);
                DownloadItem download = item as DownloadItem;
                UploadItem upload = item as UploadItem;

                // With acceleration off, each download runs a single task.
                if (download != null)
                {
                    // prepasss
                    if (!configuration.Connections.Acceleration.Enabled)
                        return 1;

                    // The threshold is configured in megabytes and converted to bytes in int
                    // arithmetic: 5 gives 5 × 1024 × 1024 = 5,242,880; only values up to 2047 stay
                    // within the int range.
                    int threshold = configuration.Connections.Acceleration.AccelerationThreshold*1024*1024;
                    int limit = configuration.Connections.Acceleration.SimultanueousConnection;

                    // precheck resuming support
                    var resuming = download.GetSources()
                        .Join(serverManager.GetAvailableProviders(), source => source.Provider, provider => provider.Id, (source, provider) => new {source, provider})
                        .Where(e => e.provider.Operations.IsResumingSupported())
                        .Select(e => e.source);

                    // Only sources whose provider supports resuming can be split into parallel
                    // parts; sources whose provider is unavailable drop out of the join, and with
                    // none left one task is used.
                    if (!resuming.Any())
                        return 1;

                    // define the number of tasks acc. to precalculated task volume
                    if (download.Size.Mode == DataSizeMode.Exact)
                    {
                        // Parallel tasks need an exact size and more remaining bytes than the
                        // threshold. Size 100 MB, progress 20 MB, threshold 50 MB leaves 80 MB, so
                        // limit is returned; at 60 MB progress only 40 MB remain and one task
                        // runs. A null size makes the comparison false.
                        long? size = download.Size.GetBytes();
                        long progress = download.Output.GetProgress();

                        if ((size - progress) > threshold)
                        {
                            var tasks = scheduler.GetTasks(download.Id);
                            var expanded = tasks.Select(x => scheduler.GetTaskByInfo(x));
                            var waitings = expanded.OfType<DownloadContentTask>().Where(x => x.Status == TaskPoint.Initializing);

                            // While any DownloadContentTask of this item is still Initializing,
                            // one task is returned instead of limit.
                            return waitings.Any() ? 1 : limit;
                        }
                    }

                    return 1;
                }

                // always go with 4 uploads
                if (upload != null) return 4;

                return 1;
            }

            return 1;
        }

        /// <summary>
        /// Called when [deserialize items].
        /// </summary>
        protected override void OnDeserializeItems()
        {
            var autostart = new List<DownloadItem>();
            var uploaders = new List<UploadItem>();

            // In the order of their indexes, which the list shows them in as they are added.
            foreach (DownloadItem downloadItem in items.ToArray().OfType<DownloadItem>().OrderBy(x => x.Index))
            {
                // An item whose output already holds its whole exact size is completed into the
                // destination folder and marked Finished, whatever status was stored; .Value
                // relies on the Exact check above.
                if (downloadItem.Size.Mode == DataSizeMode.Exact)
                {
                    if (downloadItem.Output.IsCompleted(downloadItem.Size.GetBytes().Value))
                    {
                        downloadItem.Output.CompleteAs(configuration.General.GetDestinationFolder());

                        downloadItem.Status = DownloadStatus.Finished;
                    }
                }
                
                // Items that were working when saved become Stopped with the load time as Stamp,
                // and are kept for restart only when ResumeDownloadingAtStartup is on.
                if (downloadItem.IsWorking())
                {
                    if (configuration.General.ResumeDownloadingAtStartup)
                        autostart.Add(downloadItem);

                    downloadItem.Status = DownloadStatus.Stopped;
                    downloadItem.Stamp = DateTime.Now;
                }

                // Added once its status is the one after the load, so the list shows that.
                AttachEvents(downloadItem);
            }

            foreach (var uploadItem in items.ToArray().OfType<UploadItem>())
            {
                // An upload that was working but whose recalculated status is Stopped gets that
                // status and, with the resume setting on, is restarted later.
                if (uploadItem.IsWorking() && statusCalculator.CalculateStatus(uploadItem) == UploadStatus.Stopped)
                {
                    if (configuration.General.ResumeDownloadingAtStartup)
                        uploaders.Add(uploadItem);

                    uploadItem.Status = statusCalculator.CalculateStatus(uploadItem);
                }

                AttachEvents(uploadItem);
            }

            // Restarts run only after every item is attached, so the handlers are in place, and
            // downloads start in the index order gathered above.
            foreach (var downloadItem in autostart)
            {
                Start(downloadItem);
            }

            foreach (var uploadItem in uploaders)
            {
                Start(uploadItem);
            }
        }

        /// <summary>
        /// Called when [update configuration].
        /// </summary>
        protected override void OnUpdateConfiguration()
        {
            // The new snapshot replaces the old one, is pushed to the task scheduler listener, and
            // subscribers are told the configuration changed.
            configuration = configurator.GetConfiguration();

            taskSchedulerListener.UpdateConfiguration(configuration);
            eventsRaiser.OnConfigurationChanged();
        }

        /// <summary>
        /// Called when [initialized].
        /// </summary>
        protected override void OnInitialized()
        {
            // The module service is registered first and the configuration is loaded after it.
            RegisterService(container.GetService<IModuleService>());

            UpdateConfiguration();
        }

        /// <summary>
        /// Called when [initialize task scheduler].
        /// </summary>
        protected override void OnInitializeTaskScheduler()
        {
        }

        /// <summary>
        /// Gets the environment context.
        /// </summary>
        /// <returns>IDownloaderCallback.</returns>
        protected override IDownloaderCallback GetEnvironmentContext()
        {
            // The engine itself is the callback context, reaching logging and the hosting gateway
            // through the explicit interface members above.
            return this;
        }
    }
}
