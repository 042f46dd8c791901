/*
 * Holds the shared paging logic of release providers, while subclasses supply an id, a name and a
 * scraper that returns the releases on one numbered page. Provide starts a fresh search at page 1,
 * and Extend continues from the page after the one a previous result stopped at. Both go through
 * DownloadFrom, which reads pages in turn until it has at least the configured number of new
 * releases or a page gives nothing usable. Provider identity, used for equality and hashing, comes
 * only from GetId.
 */
namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Engine.Providers
{
    using System;
    using System.Collections.Generic;
    using Html.Engine.Browsing;
    using System.Linq;
    #region Implementation

    internal abstract class ProviderBase : IReleaseProvider, IReleaseProviderInfo
    {
        private readonly int limit;
        /// <summary>
        /// Subclasses use this browser to fetch their pages.
        /// </summary>
        protected readonly IBrowser browser;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderBase"/> class.
        /// </summary>
        protected ProviderBase(IBrowser browser, int limit)
        {
            this.browser = browser;
            this.limit = limit;
        }

        #endregion

        #region Template methods

        /// <summary>
        /// Gets identifier.
        /// </summary>
        protected abstract Guid GetId();

        /// <summary>
        /// Gets name.
        /// </summary>
        protected abstract string GetName();

        /// <summary>
        /// Queries web page.
        /// </summary>
        protected abstract Release[] GetReleases(string query, string group, int segment);

        #endregion

        #region IReleaseProviderInfo Members

        Guid IReleaseProviderInfo.Id
        {
            get
            {
                return GetId();
            }
        }

        string IReleaseProviderInfo.Name
        {
            get
            {
                return GetName();
            }
        }

        #endregion
        #region IReleaseProvider Members

        DatabaseQueryResult IReleaseProvider.Provide(DatabaseQuery query)
        {
            return DownloadFrom(query, 0, 1, new Release[0]);
        }

        /// <summary>
        /// The new result's Total starts from previous.Count, which is the number of releases
        /// actually kept. Every release already held is excluded, so pages that overlap return only
        /// new titles.
        /// </summary>
        DatabaseQueryResult IReleaseProvider.Extend(DatabaseQuery query, DatabaseQueryResult previous)
        {
            return DownloadFrom(query, previous.Count, previous.Position + 1, previous.GetReleases());
        }

        #endregion

        #region Private members

        private DatabaseQueryResult DownloadFrom(DatabaseQuery query, int total, int from, Release[] excluded)
        {
            var releases = new List<Release>();
            int position = from;
            bool isSealed = false;

            // Three checks end the loop. First, a page with no new titles seals the result.
            // Second, a page whose new titles are all older than the query's date also seals it.
            // Third, reaching the limit stops without sealing, so Extend can still continue from
            // Position + 1.
            while (true)
            {
                var found = this.GetReleases(query.Fragement, query.Group, position);

                // Except relies on Release equality, which compares titles only, so one title seen
                // on two pages is counted once.
                found = found
                    .Except(releases)
                    .Except(excluded)
                    .ToArray();

                releases.AddRange(found);

                if (found.Length == 0)
                {
                    isSealed = true;
                    break;
                }

                if (found.Any(x => query.PublicationDate == null || x.Published >= query.PublicationDate.Value) == false)
                {
                    isSealed = true;
                    break;
                }

                // With limit 30, if page 1 adds 20 titles and page 2 adds 15, the count is 35. The
                // loop stops with position 2 and the result is not sealed.
                if (releases.Count >= limit)
                {
                    break;
                }

                position++;
            }

            // Total counts every new release collected, including ones the date filter below
            // leaves out of the result.
            var result = new DatabaseQueryResult
            {
                Total = total + releases.Count,
                Position = position
            };

            foreach (var entry in releases)
            {
                if (query.PublicationDate != null && entry.Published < query.PublicationDate.Value)
                {
                    continue;
                }

                result.AddRelease(entry);
            }

            if (isSealed)
            {
                result.Seal();
            }

            return result;
        }

        #endregion

        #region Overriden members

        /// <summary>
        /// Hash and equality both use the provider id, so two instances of the same subclass count
        /// as the same provider.
        /// </summary>
        public override int GetHashCode()
        {
            return this.GetId().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            IReleaseProviderInfo thisInfo = (IReleaseProviderInfo)this;
            IReleaseProviderInfo other = obj as IReleaseProviderInfo;

            return
                other != null
                && thisInfo.Id == other.Id;
        }

        #endregion
    }

    #endregion
}
