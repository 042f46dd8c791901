namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Engine
{
    using System;
    using System.Linq;
    #region Implementation

    /// <summary>
    /// Identity is the title alone, so the category and date do not affect equality or
    /// deduplication.
    /// </summary>
    internal sealed class Release
    {
        private readonly string category;
        private readonly string title;
        private readonly DateTime published;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Release"/> class.
        /// </summary>
        /// <param name="category">Category of the release.</param>
        /// <param name="title">Human-readable title.</param>
        /// <param name="published">Date of publication.</param>
        public Release(string category, string title, DateTime published)
        {
            this.category = category;
            this.title = title;
            this.published = published;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets category.
        /// </summary>
        public string Category
        {
            get
            {
                return category;
            }
        }

        /// <summary>
        /// Gets title.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
        }

        /// <summary>
        /// Gets date of publication.
        /// </summary>
        public DateTime Published
        {
            get
            {
                return published;
            }
        }

        /// <summary>
        /// Gets group name.
        /// </summary>
        public string Group
        {
            get
            {
                // The group is the text after the last hyphen. For "Some.Title-GRP" this is "GRP",
                // and a title with no hyphen returns the whole title.
                return
                    Title
                        .Split('-')
                        .Last();
            }
        }

        #endregion

        #region Overriden members

        public override int GetHashCode()
        {
            // The hash code must stay consistent with Equals, which compares only titles; Except
            // in ProviderBase relies on both.
            return Title.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            Release other = obj as Release;

            return
                other != null
                && other.Title == Title;
        }

        #endregion
    }

    #endregion
}
