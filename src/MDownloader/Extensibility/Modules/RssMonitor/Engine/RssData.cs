/*
 * Keeps the in-memory state of the RSS monitor. An RssData per channel holds its entries, each
 * RssLink and RssFile belongs to one entry, and an RssFile gathers the download resources found
 * for it. Every property setter stores the value first and then raises its change event
 * synchronously on the caller's thread. The entry and resource lists are changed under a lock, but
 * their events are raised after the lock is released, and readers get array snapshots rather than
 * the live lists. RssFile.ShouldBeUpdatedOn handles two Verified sentinel values itself and passes
 * every other case to RssUpdatePolicy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Draridex.Commons.Configuration;
using Resource = MDownloader.Engine.Common.Resource;

namespace MDownloader.Extensibility.Modules.RssMonitor.Engine {
    /// <summary>
    /// A link found in an entry. Owner and location are fixed at construction, and only State
    /// changes afterwards.
    /// </summary>
    internal sealed class RssLink {
        private readonly RssEntry owner;
        private readonly Uri location;
        private RssLinkState state;

        public RssLink(RssEntry owner,
                       Uri location) {
            this.owner = owner;
            this.location = location;
        }

        public event EventHandler StateChanged;
        
        public RssEntry Owner {
            get { return owner; }
        }

        public Uri Location {
            get { return location; }
        }

        public RssLinkState State {
            get { return state; }
            // StateChanged is raised on every assignment, even when the new value equals the old
            // one, so handlers cannot assume the state really changed.
            set {
                state = value;
                Raise(StateChanged);
            }
        }

        private void Raise(EventHandler handler) {
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// One file offered by an entry, backed by the resources that provide it. The resource list is
    /// guarded by the monitor on this instance, the same one the Synchronized methods below take,
    /// so a snapshot never sees a half-done add or remove.
    /// </summary>
    internal sealed class RssFile {
        private readonly Guid id;
        private readonly RssEntry owner;
        private readonly List<Resource> resources = new List<Resource>();
        private String name;
        private RssFileState state;
        private DateTime verified;

        public RssFile(Guid id,
                       RssEntry owner,
                       String name) {
            this.id = id;
            this.owner = owner;
            this.name = name;
            // A new file counts as verified at creation time; the serializer replaces this with
            // the stored value on load.
            this.verified = DateTime.Now;
        }

        public event EventHandler<MDownloader.Engine.Common.ResourceEventArgs> ResourceAdded;
        public event EventHandler<MDownloader.Engine.Common.ResourceEventArgs> ResourceRemoved;
        public event EventHandler NameChanged;
        public event EventHandler StateChanged;

        private void OnResourceAdded(Resource resource) {
            if (ResourceAdded != null) {
                ResourceAdded(this,
                              new MDownloader.Engine.Common.ResourceEventArgs(resource));
            }
        }

        private void OnResourceRemoved(Resource resource) {
            if (ResourceRemoved != null) {
                ResourceRemoved(this,
                                new MDownloader.Engine.Common.ResourceEventArgs(resource));
            }
        }

        public Guid Id {
            get { return id; }
        }

        public RssEntry Owner {
            get { return owner; }
        }

        public String Name {
            get { return name; }
            set {
                name = value;
                Raise(NameChanged);
            }
        }

        public RssFileState State {
            get { return state; }
            set {
                state = value;
                Raise(StateChanged);
            }
        }

        private void Raise(EventHandler handler) {
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        public DateTime Verified {
            get { return verified; }
            set { verified = value; }
        }

        public MDownloader.Engine.Common.DataSize Size {
            get {
                // Works on a snapshot of the resources. The first size whose mode is Exact wins.
                // Failing that, the sizes are averaged only if every one can report a byte count;
                // otherwise the result is Unknown. For example, with one Exact size among three,
                // that size is returned whatever the others hold.
                var sizes = GetResources().Select(x => x.Size).ToArray();
                var precise = sizes.FirstOrDefault(x => x.Mode == MDownloader.Engine.Common.DataSizeMode.Exact);
                var average = sizes.All(x => x.GetBytes() != null) ? MDownloader.Engine.Common.DataSize.Average(sizes) : null;
                return precise ?? average ?? MDownloader.Engine.Common.DataSize.Unknown;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public Resource[] GetResources() {
            // Returns a copy, so callers can iterate while other threads add or remove resources.
            return resources.ToArray();
        }

        /// <summary>
        /// The events are raised outside the lock: their handlers may wait on the UI thread, which
        /// reads the resources.
        /// </summary>
        public void AddResource(Resource resource) {
            lock (this) {
                // Duplicates are not checked, so the same resource can be added twice; each
                // RemoveResource call then takes out one occurrence.
                resources.Add(resource);
            }
            OnResourceAdded(resource);
        }

        public void RemoveResource(Resource resource) {
            bool removed;
            lock (this) {
                removed = resources.Remove(resource);
            }
            // ResourceRemoved is raised only if the resource was actually in the list, so removing
            // an absent resource is silent.
            if (removed) {
                OnResourceRemoved(resource);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public Boolean ShouldBeUpdatedOn(DateTime day,
                                         RssUpdatePolicy updatePolicy) {
            // MinValue forces an update and MaxValue blocks one, regardless of the policy. The
            // serializer writes MaxValue back as MinValue, so a blocked file becomes due at once
            // after a reload.
            if (Verified == DateTime.MinValue) {
                return true;
            }
            if (Verified == DateTime.MaxValue) {
                return false;
            }
            return updatePolicy.ShouldBeUpdatedAt(day,
                                                  this);
        }
    }

    internal class RssEntryInfo {
        public String Name { get; set; }
        public Uri Location { get; set; }
    }

    /// <summary>
    /// The stored entries of one channel; EntryChanged reports any change of an entry, its links,
    /// files or infos.
    /// </summary>
    internal sealed class RssData {
        private readonly Guid channel;
        private readonly List<RssEntry> entries = new List<RssEntry>();

        public RssData(Guid channel) {
            this.channel = channel;
        }

        public event EventHandler<RssEntryEventArgs> EntryAdded;
        public event EventHandler<RssEntryEventArgs> EntryChanged;
        public event EventHandler<RssEntryEventArgs> EntryRemoved;

        public Guid Channel {
            get { return channel; }
        }

        /// <summary>
        /// MinValue: the channel is due at once.
        /// </summary>
        public DateTime Updated { get; set; }

        /// <summary>
        /// No states: every entry, archived ones too.
        /// </summary>
        public RssEntry[] GetEntries(params RssEntryState[] states) {
            lock (entries) {
                // Filters and copies under the lock, so the returned array stays valid while other
                // threads add entries.
                return entries.Where(x => states.Length == 0 || states.Contains(x.State)).ToArray();
            }
        }

        public void AddEntry(RssEntry entry) {
            lock (entries) {
                entries.Add(entry);
            }
            Raise(EntryAdded, entry);
        }

        /// <summary>
        /// Takes no lock and does no check: any code in the assembly can raise EntryChanged for an
        /// entry, whether or not that entry is in this channel's list.
        /// </summary>
        internal void OnEntryChanged(RssEntry entry) {
            Raise(EntryChanged, entry);
        }

        private void Raise(EventHandler<RssEntryEventArgs> handler, RssEntry entry) {
            if (handler != null) {
                handler(this, new RssEntryEventArgs(entry));
            }
        }
    }
}
