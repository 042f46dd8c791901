namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Engine
{
    using System;
    #region Implementation

    /// <summary>
    /// Represents a query issued to release database.
    /// </summary>
    internal sealed class DatabaseQuery
    {
        private readonly IReleaseProviderInfo provider;
        private readonly string fragment;
        private readonly string group;
        private readonly DateTime? publicationDate;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseQuery"/> class.
        /// </summary>
        /// <param name="provider">Instance of source provider.</param>
        /// <param name="fragment">Part of release name that will be queried.</param>
        /// <param name="group">Release group to search.</param>
        /// <param name="publicationDate">Publication date to search.</param>
        public DatabaseQuery(IReleaseProviderInfo provider, string fragment, string group, DateTime? publicationDate)
        {
            // Group and date may be null or empty, and null or empty means no filter on that
            // field.
            this.provider = provider;
            this.fragment = fragment;
            this.group = group;
            this.publicationDate = publicationDate;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets instance of provider.
        /// </summary>
        public IReleaseProviderInfo Provider
        {
            get
            {
                return provider;
            }
        }

        /// <summary>
        /// Gets fragment to query.
        /// </summary>
        public string Fragement
        {
            get
            {
                return fragment;
            }
        }

        /// <summary>
        /// Gets group to search.
        /// </summary>
        public string Group
        {
            get
            {
                return group;
            }
        }

        /// <summary>
        /// Gets publication date limit.
        /// </summary>
        public DateTime? PublicationDate
        {
            get
            {
                return publicationDate;
            }
        }
        #endregion
    }

    #endregion
}
