using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Draridex.Commons.Configuration;
using Draridex.Commons.Linq;
using Resource = MDownloader.Engine.Common.Resource;

namespace MDownloader.Extensibility.Modules.RssMonitor.Engine {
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
            set {
                state = value;
            }
        }
    }

    /// <summary>
    /// A downloadable file found in an entry, grouping the resources it can be fetched from; the
    /// resource list is guarded by the instance lock.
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
            // A new file counts as just verified, so it is not due for a check again until the
            // policy says so.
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
            }
        }

        public RssFileState State {
            get { return state; }
            set {
                state = value;
            }
        }

        public DateTime Verified {
            get { return verified; }
            set { verified = value; }
        }

        public MDownloader.Engine.Common.DataSize Size {
            get {
                // A precise size from any resource wins; otherwise the average of all resource
                // sizes is used, and Unknown when neither is available.
                var precise = resources.Select(x => x.Size)
                                       .FirstOrDefault(x => x.Mode == MDownloader.Engine.Common.DataSizeMode.Precise);
                var average = MDownloader.Engine.Common.DataSize.Average(resources.Select(x => x.Size)
                                                                                   .ToArray());
                return precise ?? average ?? MDownloader.Engine.Common.DataSize.Unknown;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public Resource[] GetResources() {
            return resources.ToArray();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddResource(Resource resource) {
            resources.Add(resource);
            OnResourceAdded(resource);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveResource(Resource resource) {
            // The removed event fires only when the resource was actually in the list.
            if (resources.Remove(resource)) {
                OnResourceRemoved(resource);
            }
        }

        /// <summary>
        /// MinValue means check at once and MaxValue means never check; every other value is left
        /// to the update policy.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public Boolean ShouldBeUpdatedOn(DateTime day,
                                         RssUpdatePolicy updatePolicy) {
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
}
