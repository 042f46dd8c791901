using System;
using System.Collections.Generic;
using System.Linq;
using MDownloader.Engine.Common;

namespace MDownloader.Extensibility.Modules.RssMonitor.Engine {
    /// <summary>
    /// One item of a channel with the links found for it, the files grouped from them and its info
    /// links. Lists are locked one at a time and events are raised outside the locks; every change
    /// is reported to the owner's EntryChanged.
    /// </summary>
    internal sealed class RssEntry {
        private readonly Guid id;
        private readonly RssData owner;
        private readonly Uri location;
        private readonly String title;
        private readonly DateTime published;
        private readonly String content;
        private readonly List<RssLink> links = new List<RssLink>();
        private readonly List<RssFile> files = new List<RssFile>();
        private readonly List<RssEntryInfo> infos = new List<RssEntryInfo>();
        private RssEntryState state;

        public RssEntry(Guid id,
                        RssData owner,
                        Uri location,
                        String title,
                        DateTime published,
                        String content) {
            this.id = id;
            this.owner = owner;
            this.location = location;
            this.title = title;
            this.published = published;
            this.content = content;
            // MinValue: not parsed yet, so the next tick reads its links.
            this.Updated = DateTime.MinValue;
        }

        public event EventHandler<RssFileEventArgs> FileAdded;
        public event EventHandler<RssFileEventArgs> FileChanged;
        public event EventHandler<RssFileEventArgs> FileRemoved;

        public Guid Id {
            get { return id; }
        }

        public RssData Owner {
            get { return owner; }
        }

        public Uri Location {
            get { return location; }
        }

        public String Title {
            get { return title; }
        }

        public DateTime Published {
            get { return published; }
        }

        public String Content {
            get { return content; }
        }

        public RssEntryState State {
            get { return state; }
            // There is no equality check, unlike RssChannel, so setting the same state still
            // reports a change to the owner.
            set {
                state = value;
                owner.OnEntryChanged(this);
            }
        }

        public DateTime Updated { get; set; }

        public RssLink[] GetLinks(params RssLinkState[] states) {
            lock (links) {
                // An empty states list means all links. ToArray runs inside the lock because a
                // deferred Where would enumerate the list after the lock is released.
                return links.Where(x => states.Length == 0 || states.Contains(x.State)).ToArray();
            }
        }

        public RssFile[] GetFiles(params RssFileState[] states) {
            lock (files) {
                return files.Where(x => states.Length == 0 || states.Contains(x.State)).ToArray();
            }
        }

        public RssEntryInfo[] GetInfos() {
            lock (infos) {
                return infos.ToArray();
            }
        }

        /// <summary>
        /// A link already held (same location) is not added again, as every update finds it anew.
        /// </summary>
        public void AddLink(RssLink link) {
            lock (links) {
                // A duplicate returns before the owner is told, so an unchanged entry raises
                // nothing.
                if (links.Any(x => x.Location == link.Location)) {
                    return;
                }
                links.Add(link);
            }
            // This is raised outside the lock, so handlers can call back into this entry without
            // holding the links lock.
            owner.OnEntryChanged(this);
        }

        public void AddInfo(RssEntryInfo info) {
            lock (infos) {
                if (infos.Any(x => x.Location == info.Location)) {
                    return;
                }
                infos.Add(info);
            }
            owner.OnEntryChanged(this);
        }

        public void AddFile(RssFile file) {
            // Files are not checked for duplicates, unlike links and infos. The same file added
            // twice is held twice and its events are attached twice.
            lock (files) {
                files.Add(file);
            }
            Attach(file);
            Raise(FileAdded, file);
            owner.OnEntryChanged(this);
        }

        public void RemoveFile(RssFile file) {
            lock (files) {
                // A file not held here returns without detaching or raising anything.
                if (!files.Remove(file)) {
                    return;
                }
            }
            Detach(file);
            Raise(FileRemoved, file);
            owner.OnEntryChanged(this);
        }

        /// <summary>
        /// Marks the link promoted and adds its resource to the file of the same name, made when
        /// there is none yet.
        /// </summary>
        public RssFile PromoteLinkToResource(RssLink link, Resource resource) {
            // The link is marked promoted whether the resource joins an existing file or a new
            // one.
            link.State = RssLinkState.Promoted;

            RssFile file;
            lock (files) {
                file = files.FirstOrDefault(x => x.Name == resource.Name);
            }
            if (file != null) {
                file.AddResource(resource);
                return file;
            }

            file = new RssFile(Guid.NewGuid(), this, resource.Name);
            file.AddResource(resource);
            AddFile(file);
            return file;
        }

        /// <summary>
        /// Drops the links and files; the info links stay.
        /// </summary>
        public void Clear() {
            RssFile[] removed;
            // Files are copied out before clearing, so they can be detached and reported after
            // both locks are released.
            lock (files) {
                removed = files.ToArray();
                files.Clear();
            }
            lock (links) {
                links.Clear();
            }
            // This raises one FileRemoved per file, then a single entry change. The entry change
            // is raised even when nothing was held.
            foreach (RssFile file in removed) {
                Detach(file);
                Raise(FileRemoved, file);
            }
            owner.OnEntryChanged(this);
        }

        /// <summary>
        /// Files of unknown size add nothing and make the total approximate.
        /// </summary>
        public DataSize GetTotalSize(params RssFileState[] states) {
            DataSize total = DataSize.Zero;
            foreach (RssFile file in GetFiles(states)) {
                DataSize size = file.Size;
                // Once an unknown size is met, the total turns Approximate and keeps the bytes
                // counted so far. For example, 100 bytes then an unknown size gives Approximate
                // 100, and later files add to that.
                total = size.GetBytes() == null
                            ? new DataSize(DataSizeMode.Approximate, total.GetBytes().Value)
                            : total + size;
            }
            return total;
        }

        public int GetProvidersCount(params RssFileState[] states) {
            // Providers are counted across all resources of the selected files. A provider serving
            // several files counts once.
            return GetFiles(states).SelectMany(x => x.GetResources()).Select(x => x.Provider).Distinct().Count();
        }

        public int GetLinksCount(params RssFileState[] states) {
            // This counts resources in files, not the entry's RssLink items.
            return GetFiles(states).SelectMany(x => x.GetResources()).Count();
        }

        /// <summary>
        /// As RssFile.ShouldBeUpdatedOn: MinValue is due at once, MaxValue never.
        /// </summary>
        public Boolean ShouldBeUpdatedOn(DateTime day, RssUpdatePolicy updatePolicy) {
            if (Updated == DateTime.MinValue) {
                return true;
            }
            if (Updated == DateTime.MaxValue) {
                return false;
            }
            return updatePolicy.ShouldBeUpdatedAt(day, this);
        }

        /// <summary>
        /// Attach and Detach must cover the same four events. If one is missed in Detach, a removed
        /// file keeps reporting to this entry.
        /// </summary>
        private void Attach(RssFile file) {
            file.NameChanged += OnFileChanged;
            file.StateChanged += OnFileChanged;
            file.ResourceAdded += OnFileChanged;
            file.ResourceRemoved += OnFileChanged;
        }

        private void Detach(RssFile file) {
            file.NameChanged -= OnFileChanged;
            file.StateChanged -= OnFileChanged;
            file.ResourceAdded -= OnFileChanged;
            file.ResourceRemoved -= OnFileChanged;
        }

        /// <summary>
        /// The cast requires every subscribed event to be raised by the RssFile itself.
        /// </summary>
        private void OnFileChanged(object sender, EventArgs e) {
            Raise(FileChanged, (RssFile) sender);
            owner.OnEntryChanged(this);
        }

        private void Raise(EventHandler<RssFileEventArgs> handler, RssFile file) {
            if (handler != null) {
                handler(this, new RssFileEventArgs(file));
            }
        }
    }
}
