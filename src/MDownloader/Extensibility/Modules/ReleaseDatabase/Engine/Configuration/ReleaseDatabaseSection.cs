namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Engine.Configuration
{
    using System;
    using System.Xml.Linq;
    using Draridex.Commons.Configuration;
    using Draridex.Commons.Configuration.Mapping;
    #region Implementation

    /// <summary>
    /// Represents a concrete implementation of the <see cref="IConfigurationSection"/> interface which holds
    /// settings of release database component.
    /// </summary>
    internal sealed class ReleaseDatabaseSection : IConfigurationSection
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ReleaseDatabaseSection"/> class.
        /// </summary>
        public ReleaseDatabaseSection()
        {
            // Default of 30 results per query, kept when the stored configuration does not supply
            // a value.
            queryLimit = 30;
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Gets or sets maximum amount of results per a single query.
        /// </summary>
        public int QueryLimit
        {
            get
            {
                return queryLimit;
            }

            set
            {
                queryLimit = value;
            }
        }

        #endregion

        #region Implementation of IConfigurationSection

        /// <summary>
        /// Gets the globally unique identifier of the configuration section.
        /// </summary>
        public Guid Id
        {
            get
            {
                // Configuration lookup finds this section by this identifier, so it must stay
                // stable for saved settings to load.
                return SectionId;
            }
        }

        /// <summary>
        /// Gets the unique code of the configuration section.
        /// </summary>
        string IConfigurationSection.Code
        {
            get
            {
                // The section code is also used literally as "RELEASE_DATABASE" in the
                // configurator's section description, so the two must stay equal.
                return SectionCode;
            }
        }

        /// <summary>
        /// Queries if configuration section has subsections.
        /// </summary>
        bool IConfigurationSection.HasSubsections()
        {
            return false;
        }

        /// <summary>
        /// Returns an array of subsections present in the configuration section.
        /// </summary>
        IConfigurationSection[] IConfigurationSection.GetSubsections()
        {
            return new IConfigurationSection[0];
        }

        /// <summary>
        /// Loads data from the XML element.
        /// </summary>
        /// <param name="data">An instance of XML element that provides data.</param>
        void IConfigurationSection.Load(XElement data)
        {
            // Properties are mapped from and to XML by the section mapper, so renaming QueryLimit
            // would change the stored element.
            new SectionMapper<ReleaseDatabaseSection>().Load(this, data);
        }

        /// <summary>
        /// Saves data to XML element.
        /// </summary>
        /// <param name="data">An instance of XML element that provides data.</param>
        void IConfigurationSection.Save(XElement data)
        {
            new SectionMapper<ReleaseDatabaseSection>().Save(this, data);
        }

        #endregion
        #region Internal constants

        /// <summary>
        /// Contains the value of globally unique identifier of the configuration section.
        /// </summary>
        public static readonly Guid SectionId = new Guid("{5B76403C-5210-413b-BD55-435F69C99D64}");

        /// <summary>
        /// Contains the value of unique code of the configuration section.
        /// </summary>
        public const string SectionCode = "RELEASE_DATABASE";

        #endregion
        #region Private fields

        private int queryLimit;

        #endregion
    }

    #endregion
}
