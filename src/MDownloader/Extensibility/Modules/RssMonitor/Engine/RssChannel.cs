using System;

namespace MDownloader.Extensibility.Modules.RssMonitor.Engine {
    /// <summary>
    /// A monitored channel as the module runs it; each setter raises its Changed event when the
    /// value changes.
    /// </summary>
    internal sealed class RssChannel {
        private readonly Guid id;
        private String name;
        private String description;
        private Uri location;

        public RssChannel(Guid id) {
            this.id = id;
        }

        public event EventHandler NameChanged;
        public event EventHandler DescriptionChanged;
        public event EventHandler LocationChanged;

        public Guid Id {
            get { return id; }
        }

        public String Name {
            get { return name; }
            set {
                // An equal value raises nothing. Strings compare by content here.
                if (name != value) {
                    name = value;
                    Raise(NameChanged);
                }
            }
        }

        public String Description {
            get { return description; }
            set {
                if (description != value) {
                    description = value;
                    Raise(DescriptionChanged);
                }
            }
        }

        public Uri Location {
            get { return location; }
            set {
                // Uri's == compares by value, so assigning an equal Uri raises no LocationChanged.
                if (location != value) {
                    location = value;
                    Raise(LocationChanged);
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, changing the flags raises no event.
        /// </summary>
        public RssChannelFlags Flags { get; set; }

        /// <summary>
        /// The handler is copied into the parameter when the call is made, so an unsubscribe after
        /// the null check cannot make the call fail.
        /// </summary>
        private void Raise(EventHandler handler) {
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }
    }

    internal static class RssChannelFlagsExtensions {
        /// <summary>
        /// Each test reads one bit only; other bits set in flags do not affect the result.
        /// </summary>
        public static Boolean IsEntryUpdateable(this RssChannelFlags flags) {
            return (flags & RssChannelFlags.UpdatePeriodically) != 0;
        }

        public static Boolean IsParsingEntryLocationRequired(this RssChannelFlags flags) {
            return (flags & RssChannelFlags.ParseRssLocation) != 0;
        }

        public static Boolean ShouldEntryBeAutomaticallyDownloaded(this RssChannelFlags flags) {
            return (flags & RssChannelFlags.AutomaticallyDownload) != 0;
        }
    }

    internal sealed class RssChannelEventArgs : EventArgs {
        public RssChannelEventArgs(RssChannel channel) {
            Channel = channel;
        }

        public RssChannel Channel { get; private set; }
    }

    internal sealed class RssEntryEventArgs : EventArgs {
        public RssEntryEventArgs(RssEntry entry) {
            Entry = entry;
        }

        public RssEntry Entry { get; private set; }
    }

    internal sealed class RssFileEventArgs : EventArgs {
        public RssFileEventArgs(RssFile file) {
            File = file;
        }

        public RssFile File { get; private set; }
    }
}
