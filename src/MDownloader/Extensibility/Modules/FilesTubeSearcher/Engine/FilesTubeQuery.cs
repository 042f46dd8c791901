/*
 * Holds the parameters for one FilesTube search. These are the phrase, an optional file extension
 * and an optional earliest publication time.
 */
using System;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine
{
    internal sealed class FilesTubeQuery
    {
        private readonly string queryText;
        /// <summary>
        /// The extension is written without a leading dot, because the engine adds one when
        /// filtering. Null or empty means no extension filter.
        /// </summary>
        private readonly string extension;
        /// <summary>
        /// Null means no date limit on results.
        /// </summary>
        private readonly DateTime? minimumPublicationTime;

        public FilesTubeQuery(string queryText, string extension, DateTime? minimumPublicationTime)
        {
            this.queryText = queryText;
            this.extension = extension;
            this.minimumPublicationTime = minimumPublicationTime;
        }

        public string QueryString
        {
            get
            {
                return this.queryText;
            }
        }

        public string Extension
        {
            get
            {
                return this.extension;
            }
        }

        public DateTime? MinimumPublicationTime
        {
            get
            {
                return this.minimumPublicationTime;
            }
        }
    }
}
