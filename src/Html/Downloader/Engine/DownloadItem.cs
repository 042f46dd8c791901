using System;
using System.Collections.Generic;
using System.Linq;
using MDownloader.Engine.Common;
using Draridex.Commons.Downloader.Scheduler;
using MDownloader.Aspects;

namespace Html.Downloader.Engine
{
    internal sealed partial class DownloadItem : 
        Item, Classifying.IClassifiable
    {
        public DownloadItem(Guid id, string name, ItemOrigin origin)
            : base(id, name)
        {
            // A new download starts stopped at normal priority with no progress and an empty
            // folder; Location stays null until set, which its getter hides.
            this.stamp = DateTime.Now;
            this.folder = string.Empty;
            this.progress = 0;
            this.priority = DownloadPriority.Normal;
            this.status = DownloadStatus.Stopped;
            this.output = new ItemOutput(this);
            this.origin = origin;

            this.providers = new List<Guid>();
            this.sources = new List<ItemResource>();
            // Tasks are keyed by the resource instance, so keys follow ItemResource equality, not
            // the Location rule used in AddSource.
            this.tasks = new Dictionary<ItemResource, IList<ITaskInfo>>();
        }
  
        /// <summary>
        /// LocationChanged is raised when the download Location has changed.
        /// </summary>
        public event EventHandler LocationChanged;
        /// <summary>
        /// FolderChanged is raised when the download Folder has changed.
        /// </summary>
        public event EventHandler FolderChanged;
        /// <summary>
        /// PriorityChanged is raised when the download Priority has changed.
        /// </summary>
        public event EventHandler PriorityChanged;
        /// <summary>
        /// StatusChanged is raised when the download Status has changed.
        /// </summary>
        public event EventHandler StatusChanged;
        /// <summary>
        /// SizeChanged is raised when one source Size has changed.
        /// </summary>
        public event EventHandler SizeChanged;
        /// <summary>
        /// ProgressChanged is raised when the download Progress has changed.
        /// </summary>
        public event EventHandler ProgressChanged;
        /// <summary>
        /// SourceAdded is raised when a new source has been added.
        /// </summary>
        public event EventHandler<ItemResourceEventArgs> SourceAdded;
        /// <summary>
        /// SourceChanged is raised when a specific source has changed.
        /// </summary>
        public event EventHandler<ItemResourceEventArgs> SourceChanged;
        /// <summary>
        /// SourceRemoved is raised when a source is removed.
        /// </summary>
        public event EventHandler<ItemResourceEventArgs> SourceRemoved;

        private void OnSizeChanged()
        {
            if (SizeChanged != null)
                SizeChanged(this, EventArgs.Empty);
        }

        private void OnSourceAdded(ItemResource source)
        {
            if (SourceAdded != null)
                SourceAdded(this, new ItemResourceEventArgs(source));
        }

        private void OnSourceChanged(ItemResource source)
        {
            if (SourceChanged != null)
                SourceChanged(this, new ItemResourceEventArgs(source));
        }

        private void OnSourceRemoved(ItemResource source)
        {
            if (SourceRemoved != null)
                SourceRemoved(this, new ItemResourceEventArgs(source));
        }

        public override ItemType Type
        {
            get { return ItemType.Download; }
        }
          
        /// <summary>
        /// Gets or sets the timestamp of the download.
        /// </summary>
        public DateTime Stamp
        {
            get { return this.stamp; }
            set { this.stamp = value; }
        }
        /// <summary>
        /// Gets or sets the download folder.
        /// </summary>
        [NotifyChanged("FolderChanged")]
        public string Folder
        {
            // Folder and Location never return null; a null assignment is stored as an empty
            // string.
            get { return this.folder ?? string.Empty; }
            set { this.folder = value ?? string.Empty; }
        }
        /// <summary>
        /// Gets or sets the download location.
        /// </summary>
        [NotifyChanged("LocationChanged")]
        public string Location
        {
            get { return this.location ?? string.Empty; }
            set { this.location = value ?? string.Empty; }
        }
        /// <summary>
        /// Gets the output storage.
        /// </summary>
        public ItemOutput Output
        {
            get { return this.output; }
        }
        /// <summary>
        /// Gets the total size.
        /// </summary>
        public DataSize Size
        {
            get
            {
                // A known size from any non-banned source wins outright; the first one in list
                // order is used, even if other known sources report a different value.
                var knownSizes = from source in this.sources where source.Status != ResourceStatus.Banned && source.Size.Mode == DataSizeMode.Exact select source.Size;
                var unknownSizes = from source in this.sources where source.Status != ResourceStatus.Banned select source.Size;
                var firstKnownSize = knownSizes.FirstOrDefault();
                // The average is taken over every non-banned source, known or not, so it only
                // matters when no source reports a known size; it falls back to DataSize.Unknown
                // when there is nothing to average.
                var averageUnknownSize = DataSize.Average(unknownSizes.ToArray());
                // With no sources, or only banned ones, the total size is DataSize.Unknown.
                return firstKnownSize ?? averageUnknownSize ?? DataSize.Unknown;
            }
        }
        /// <summary>
        /// Gets or sets the downloaded bytes count.
        /// </summary>
        [NotifyChanged("ProgressChanged")]
        public long Progress
        {
            get { return this.progress; }
            set { this.progress = value; }
        }
        /// <summary>
        /// Gets or sets the download priority.
        /// </summary>
        [NotifyChanged("PriorityChanged")]
        public DownloadPriority Priority
        {
            get { return this.priority; }
            set { this.priority = value; }
        }
        /// <summary>
        /// Gets or sets the download status.
        /// </summary>
        [NotifyChanged("StatusChanged")]
        public DownloadStatus Status
        {
            get { return this.status; }
            set { this.status = value; }
        }
        /// <summary>
        /// Gets or sets whether the download is protected.
        /// </summary>
        public bool? IsProtected
        {
            get { return this.isProtected; }
            set { this.isProtected = value; }
        }
        /// <summary>
        /// Gets or sets whether the download is suspected.
        /// </summary>
        public bool? IsSuspected
        {
            get { return this.isSuspected; }
            set { this.isSuspected = value; }
        }

        #region Methods
        /// <summary>
        /// Returns all providers of this download.
        /// </summary>
        public Guid[] GetProviders()
        {
            lock (this.providers)
            {
                // Callers receive a snapshot; later provider changes do not affect the returned
                // array.
                return this.providers.ToArray();
            }
        }
        /// <summary>
        /// Adds a specific provider.
        /// </summary>
        public void AddProvider(Guid provider)
        {
            lock (this.providers)
            {
                // Duplicates are not checked, so the same provider can be added more than once,
                // and Remove takes out only one occurrence.
                this.providers.Add(provider);
            }
        }
        /// <summary>
        /// Removes a specific provider.
        /// </summary>
        public void RemoveProvider(Guid provider)
        {
            lock (this.providers)
            {
                this.providers.Remove(provider);
            }
        }
        /// <summary>
        /// Removes all providers.
        /// </summary>
        public void ClearProviders()
        {
            lock (this.providers)
            {
                this.providers.Clear();
            }
        }
        /// <summary>
        /// Returns a specific source.
        /// </summary>
        public ItemResource GetSource(Guid id)
        {
            lock (this.sources)
            {
                return this.sources.FirstOrDefault(x => x.Id == id);
            }
        }
        /// <summary>
        /// Returns all sources of this download.
        /// </summary>
        public ItemResource[] GetSources()
        {
            lock (this.sources)
            {
                return this.sources.ToArray();
            }
        }
        /// <summary>
        /// Returns whether there is a specific source.
        /// </summary>
        public bool ContainsSource(ItemResource source)
        {
            lock (this.sources)
            {
                return this.sources.Contains(source);
            }
        }
        /// <summary>
        /// Adds a specific source.
        /// </summary>
        public void AddSource(ItemResource source)
        {
            lock (this.sources)
            {
                // Sources are deduplicated by Location rather than by reference, so a second
                // resource pointing at the same location is ignored and raises no SourceAdded.
                if (this.sources.Any(x => x.Location == source.Location))
                    return;

                this.sources.Add(source);
                // Subscribing inside the lock keeps the list and its event wiring consistent; the
                // matching DetachEvents in RemoveSource must stay paired with this.
                this.AttachEvents(source);
            }

            // SourceAdded is raised outside the lock so handlers can call back into this item
            // without holding the sources lock.
            this.OnSourceAdded(source);
        }
        /// <summary>
        /// Removes a specific source.
        /// </summary>
        public void RemoveSource(ItemResource source)
        {
            lock (this.sources)
            {
                // Events are detached only when the source was actually in the list, so an unknown
                // source leaves no stray unsubscription.
                if (this.sources.Remove(source))
                {
                    this.DetachEvents(source);
                }

                // SourceRemoved is raised even when the source was not present, and it runs while
                // the sources lock is held, unlike SourceAdded.
                this.OnSourceRemoved(source);
            }
        }
        /// <summary>
        /// Returns whether a specific source of this download has tasks.
        /// </summary>
        public bool ContainsTask(ItemResource source)
        {
            lock (this.tasks)
            {
                return this.tasks.ContainsKey(source);
            }
        }
        /// <summary>
        /// Returns all tasks of all sources of this download.
        /// </summary>
        public ITaskInfo[] GetTasks()
        {
            lock (this.tasks)
            {
                return
                    this.tasks
                        .Values
                        .SelectMany(x => x)
                        .ToArray();
            }
        }
        /// <summary>
        /// Returns all tasks of a specific source of this download.
        /// </summary>
        public ITaskInfo[] GetTasks(ItemResource source)
        {
            lock (this.tasks)
            {
                if (this.tasks.ContainsKey(source))
                    return this.tasks[source].ToArray();
            }

            // A source with no tasks gets an empty array, never null.
            return new ITaskInfo[0];
        }
        /// <summary>
        /// Associates a task to a specific source of this download.
        /// </summary>
        public void AddTask(ItemResource source, ITaskInfo task)
        {
            lock (this.tasks)
            {
                // The per-source list is created on first use, so AddTask never needs a prior
                // registration of the source.
                if (!this.tasks.ContainsKey(source))
                    this.tasks.Add(source, new List<ITaskInfo>());

                this.tasks[source].Add(task);
            }
        }
        /// <summary>
        /// De-associates all the tasks from a specific source of this download.
        /// </summary>
        public void RemoveTasks(ItemResource source)
        {
            lock (this.tasks)
            {
                // Removing a source that has no tasks does nothing.
                this.tasks.Remove(source);
            }
        }
        /// <summary>
        /// De-associates a specific task from all sources of this download.
        /// </summary>
        public void RemoveTask(ITaskInfo task)
        {
            lock (this.tasks)
            {
                // Both the dictionary and each list are copied before iterating, because entries
                // and tasks are removed during the loop.
                foreach (var kvp in this.tasks.ToArray())
                {
                    foreach (var t in kvp.Value.ToArray())
                    {
                        // Matching uses Equals, and Remove then deletes one equal entry per match,
                        // so duplicates of the same task are all removed.
                        if (t.Equals(task))
                            kvp.Value.Remove(task);
                    }

                    // A source whose last task is removed is dropped from the map, so ContainsTask
                    // reports false for it afterwards.
                    if (kvp.Value.Count == 0)
                        this.tasks.Remove(kvp.Key);
                }
            }
        }
        #endregion

        #region Properties
        public ItemOrigin Origin
        {
            get { return this.origin; }
        }
        #endregion
    }

    partial class DownloadItem
    {
        private DateTime stamp;
        private string folder;
        private string location;
        private long progress;
        private DownloadPriority priority;
        private DownloadStatus status;
        private ItemOrigin origin;
        private ItemOutput output;
        private bool? isProtected;
        private bool? isSuspected;
        private List<Guid> providers;
        private List<ItemResource> sources;
        private Dictionary<ItemResource, IList<ITaskInfo>> tasks;
    }

    partial class DownloadItem
    {
        /// <summary>
        /// Returns whether the download is currently downloading.
        /// </summary>
        public bool IsDownloading()
        {
            return this.status == DownloadStatus.Downloading;
        }
        /// <summary>
        /// Returns whether the download is currently downloading or waiting.
        /// </summary>
        public bool IsWorking()
        {
            // Queued counts as working, so a queued download is busy here but not downloading for
            // IsDownloading.
            return this.status == DownloadStatus.Downloading || this.status == DownloadStatus.Queued;
        }
        /// <summary>
        /// Handles events.
        /// </summary>
        private void AttachEvents(ItemResource source)
        {
            source.SizeChanged += this.OnSourceSizeChanged;
            source.StatusChanged += this.OnSourceStatusChanged;
        }
        /// <summary>
        /// Handles events.
        /// </summary>
        private void DetachEvents(ItemResource source)
        {
            source.SizeChanged -= this.OnSourceSizeChanged;
            source.StatusChanged -= this.OnSourceStatusChanged;
        }
        /// <summary>
        /// Handles events.
        /// </summary>
        private void OnSourceSizeChanged(object sender, EventArgs e)
        {
            // Any source size change is reported as a change of the whole download size, without
            // checking whether Size actually changed.
            this.OnSizeChanged();
        }
        /// <summary>
        /// Handles events.
        /// </summary>
        private void OnSourceStatusChanged(object sender, EventArgs e)
        {
            // The sender is assumed to be the ItemResource this handler was attached to in
            // AttachEvents.
            this.OnSourceChanged((ItemResource)sender);
        }
    }

    partial class DownloadItem : Classifying.IClassifiable
    {
        Guid Classifying.IClassifiable.Id
        {
            get { return this.Id; }
        }

        string[] Classifying.IClassifiable.GetKeywords()
        {
            var keywords = new List<string>();
            keywords.AddRange(this.origin.GetKeywords());
            // The sources list is read here without taking its lock, unlike the other readers of
            // this list.
            keywords.AddRange(this.sources.SelectMany(x => x.Origin.GetKeywords()));
            return keywords.ToArray();
        }
    }
}
