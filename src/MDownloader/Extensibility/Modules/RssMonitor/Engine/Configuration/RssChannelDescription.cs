/*
 * Holds the settings of one RSS channel: a Guid identity, a name, a URL, a description and three
 * mode flags. The public constructor creates a new channel with a fresh Guid and default values.
 * The internal constructor rebuilds a known channel from all its values, keeping the given id. The
 * string setters turn null into an empty string.
 */
using System;

namespace MDownloader.Extensibility.Modules.RssMonitor.Engine.Configuration {
    public sealed class RssChannelDescription {
        #region Initialization

        /// <summary>
        /// Defaults for a new channel: empty texts, with entry parsing and do-not-update switched
        /// on. AutomaticallyDownload stays false because its field is never set here.
        /// </summary>
        public RssChannelDescription() {
            this.id = Guid.NewGuid();
            this.name = string.Empty;
            this.url = string.Empty;
            this.description = string.Empty;
            this.parseEntries = true;
            this.doNotUpdate = true;
        }

        /// <summary>
        /// Takes every value exactly as given, including the id. Unlike the setters, it does not
        /// replace null strings with empty ones.
        /// </summary>
        internal RssChannelDescription(Guid id, string name, string url, string description, bool parseEntries, bool doNotUpdate, bool automaticallyDownload) {
            this.id = id;
            this.name = name;
            this.url = url;
            this.description = description;
            this.parseEntries = parseEntries;
            this.doNotUpdate = doNotUpdate;
            this.automaticallyDownload = automaticallyDownload;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Read-only; the id is fixed by whichever constructor created the object.
        /// </summary>
        public Guid Id {
            get {
                return (this.id);
            }
        }

        public string Name {
            get {
                return (this.name);
            }
                
            set {
                // A null assignment stores an empty string, so the getter returns null only if the
                // internal constructor was given one.
                this.name = value ?? string.Empty;
            }
        }

        public string Url {
            get {
                return (this.url);
            }
                
            set {
                this.url = value ?? string.Empty;
            }
        }

        public string Description {
            get {
                return (this.description);
            }
                
            set {
                this.description = value ?? string.Empty;
            }
        }

        public bool ParseEntriesMode {
            get {
                return (this.parseEntries);
            }
                
            set {
                this.parseEntries = value;
            }
        }

        public bool DoNotUpdateMode {
            get {
                return (this.doNotUpdate);
            }
                
            set {
                this.doNotUpdate = value;
            }
        }

        /// <summary>
        /// Only the internal constructor or this setter can make it true.
        /// </summary>
        public bool AutomaticallyDownload {
            get {
                return (this.automaticallyDownload);
            }
                
            set {
                this.automaticallyDownload = value;
            }
        }

        #endregion

        #region Fields

        private Guid id;
        private string name;
        private string url;
        private string description;
        private bool parseEntries;
        private bool doNotUpdate;
        private bool automaticallyDownload;

        #endregion
    }
}
