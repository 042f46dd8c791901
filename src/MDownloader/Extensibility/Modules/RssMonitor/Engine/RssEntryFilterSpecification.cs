/*
 * Holds the criteria that RssEntryFilterEngine applies to RSS entries.
 */
using System;
using MDownloader.Engine.Common;

namespace MDownloader.Extensibility.Modules.RssMonitor.Engine
{
    internal sealed class RssEntryFilterSpecification
    {
        /// <summary>
        /// Every criterion is off except HideEmptyEntries, so this preset still drops entries that
        /// have no active files. The instance is shared and its setters are public, so changing it
        /// affects every user of All.
        /// </summary>
        public static readonly RssEntryFilterSpecification All = new RssEntryFilterSpecification
                                                                     {
                                                                         TitleFragment = String.Empty,
                                                                         Provider = null,
                                                                         MinimumTotalSize = DataSize.Zero,
                                                                         MinimumPublicationTime = DateTime.MinValue,
                                                                         HideEmptyEntries = true
                                                                     };

        public String TitleFragment { get; set; }
        public ProviderInfo Provider { get; set; }
        /// <summary>
        /// Null turns off the date check; otherwise an entry must be published strictly after this
        /// time.
        /// </summary>
        public Nullable<DateTime> MinimumPublicationTime { get; set; }
        /// <summary>
        /// DataSize.Zero turns off the size check; otherwise an entry's total active-file size must
        /// be at least this value.
        /// </summary>
        public DataSize MinimumTotalSize { get; set; }
        public Boolean HideEmptyEntries { get; set; }
    }
}
