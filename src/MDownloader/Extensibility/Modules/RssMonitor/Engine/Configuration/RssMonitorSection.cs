using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Draridex.Commons.Configuration;
using Draridex.Commons.Configuration.Mapping;

namespace MDownloader.Extensibility.Modules.RssMonitor.Engine.Configuration {
    /// <summary>
    /// Holds the feed list and three check intervals. The channel and new-entry delays are stored
    /// as whole minutes, and the old-entry delay as whole days.
    /// </summary>
    internal sealed class RssMonitorSection : IConfigurationSection {
        #region Initialization

        /// <summary>
        /// Defaults are 15 minutes between channel checks, 15 minutes for new entries and 1 day for
        /// old entries.
        /// </summary>
        public RssMonitorSection() {
            this.channels = new List<RssChannelDescription>();
            this.channelDelay = 15;
            this.newEntryDelay = 15;
            this.oldEntryDelay = 1;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the configured set of RSS channels.
        /// </summary>
        public RssChannelDescription[] GetRssChannels() {
            // Returns a new array, so changes to it leave the stored list alone; the
            // RssChannelDescription objects themselves are shared.
            return (this.channels.ToArray());
        }

        /// <summary>
        /// Configures a set of RSS channels.
        /// </summary>
        public void SetRssChannels(RssChannelDescription[] channels) {
            // Copies the array into a new list. A null array makes ToList throw
            // ArgumentNullException.
            this.channels = channels.ToList();
        }

        /// <summary>
        /// Returns the configured delay that the checker waits before it checks
        /// all RSS channels for new entries.
        /// </summary>
        public TimeSpan GetChannelCheckingDelay() {
            return (TimeSpan.FromMinutes(this.channelDelay));
        }

        /// <summary>
        /// Configures the delay the checker has to wait before it checks all RSS channels for
        /// new entries.
        /// </summary>
        public void SetChannelCheckingDelay(TimeSpan delay) {
            // Rounded to whole minutes, so 90 seconds becomes 2. Math.Round rounds halves to even,
            // so 2.5 minutes becomes 2. A delay too large for an int makes Convert.ToInt32 throw
            // OverflowException.
            this.channelDelay = Convert.ToInt32(Math.Round(delay.TotalMinutes));
        }

        /// <summary>
        /// Returns the configured delay between two new entries to be checked.
        /// </summary>
        public TimeSpan GetNewEntryCheckingDelay() {
            return (TimeSpan.FromMinutes(this.newEntryDelay));
        }

        /// <summary>
        /// Configures the delay the checker has to wait between checking two new entries.
        /// </summary>
        public void SetNewEntryCheckingDelay(TimeSpan delay) {
            this.newEntryDelay = Convert.ToInt32(Math.Round(delay.TotalMinutes));
        }

        /// <summary>
        /// Returns the configured delay between two old entries to be checked.
        /// </summary>
        public TimeSpan GetOldEntryCheckingDelay() {
            return (TimeSpan.FromDays(this.oldEntryDelay));
        }

        /// <summary>
        /// Configures the delay the checker has to wait between checking two old entries.
        /// </summary>
        public void SetOldEntryCheckingDelay(TimeSpan delay) {
            // Rounded to whole days with halves to even, so 12 hours gives 0 and 36 hours gives 2.
            this.oldEntryDelay = Convert.ToInt32(Math.Round(delay.TotalDays));
        }

        #endregion

        #region IConfigurationSection Members

        public Guid Id {
            get {
                return (SectionId);
            }
        }

        string IConfigurationSection.Code {
            get {
                return (SectionCode);
            }
        }

        bool IConfigurationSection.HasSubsections() {
            return (false);
        }

        IConfigurationSection[] IConfigurationSection.GetSubsections() {
            return (new IConfigurationSection[0]);
        }

        void IConfigurationSection.Load(XElement data) {
            new SectionMapper<RssMonitorSection>().Load(this, data);
        }

        void IConfigurationSection.Save(XElement data) {
            new SectionMapper<RssMonitorSection>().Save(this, data);
        }

        #endregion

        #region Predefined Constants

        public static readonly Guid SectionId = new Guid("{3036F09E-D396-4047-A36C-72A63287C2D7}");

        #endregion

        #region Private Constants

        public const string SectionCode = "RSS_MONITOR";

        #region Key Codes

        private const string ChannelKey = "Channel";
        private const string ChannelDelayKey = "ChannelDelay";
        private const string EntryDelayKey = "EntryDelay";
        private const string EntryDelayNewKey = "new";
        private const string EntryDelayOldKey = "old";

        #endregion

        #endregion

        #region Fields

        private List<RssChannelDescription> channels;
        private int channelDelay;
        private int newEntryDelay;
        private int oldEntryDelay;

        #endregion
    }
}
