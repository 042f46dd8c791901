namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Engine
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    #region Implementation

    /// <summary>
    /// Collects one batch of releases with paging state, so a later Extend call can continue from
    /// Position and exclude what was already found.
    /// </summary>
    sealed class DatabaseQueryResult
    {
        private readonly List<Release> releases = new List<Release>();
        private int total;
        private int position;
        private bool isSealed;

        #region Public methods

        /// <summary>
        /// Adds new release to the query result.
        /// </summary>
        /// <param name="release">An instance of <see cref="Release"/> class that contains source data.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddRelease(Release release)
        {
            // Titles are kept unique, and a later release with the same title is silently ignored.
            // Each check scans the whole list.
            if (releases.Any(x => x.Title == release.Title))
            {
                return;
            }

            releases.Add(release);
        }

        /// <summary>
        /// Gets an array of releases.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public Release[] GetReleases()
        {
            // A copy is returned so callers can enumerate it while other threads keep adding
            // releases.
            return releases.ToArray();
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Gets amount of releases.
        /// </summary>
        public int Count
        {
            get
            {
                // Count is read without taking the lock that AddRelease and GetReleases use.
                return releases.Count;
            }
        }

        /// <summary>
        /// Gets or sets amount of total results.
        /// </summary>
        public int Total
        {
            get
            {
                return total;
            }
            set
            {
                total = value;
            }
        }

        /// <summary>
        /// Gets or sets current query position.
        /// </summary>
        public int Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }

        /// <summary>
        /// Queries if the result is sealed.
        /// </summary>
        public bool IsSealed
        {
            // A sealed result means the provider found no more new or recent enough releases, so
            // extending it is expected to add nothing.
            get
            {
                return isSealed;
            }
        }
        #endregion
        #region Internal methods

        /// <summary>
        /// Marks the result as sealed.
        /// </summary>
        public void Seal()
        {
            isSealed = true;
        }

        #endregion
    }

    #endregion
}
