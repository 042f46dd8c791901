using System;
using System.Xml.Linq;
using System.Collections.Generic;

namespace Draridex.Commons.Configuration
{
    /// <summary>
    /// Klasa bazowa dla konfiguracji przechowywanej w plikach.
    /// </summary>
    public abstract class ConfigurationBase : IConfigurationSection
    {
        /// <summary>
        /// Klucz konfiguracji w dokumencie XML.
        /// </summary>
        internal const string ConfigurationKey = "Configuration";

        /// <summary>
        /// Klucz wersji konfiguracji w dokumencie XML.
        /// </summary>
        internal const string ConfigurationVersionKey = "version";

        /// <summary>
        /// Klucz sekcji konfiguracji w dokumencie XML.
        /// </summary>
        internal const string SectionKey = "Section";

        /// <summary>
        /// Klucz nazwy sekcji konfiguracji w dokumencie XML.
        /// </summary>
        internal const string SectionNameKey = "name";

        /// <summary>
        /// Sections are kept in registration order, and that order sets the order of the Section
        /// elements written out.
        /// </summary>
        private readonly List<IConfigurationSection> sections = new List<IConfigurationSection>();
        /// <summary>
        /// Stays null until a version attribute is loaded, so the writer can fall back to the
        /// default version.
        /// </summary>
        private int? version;

        /// <summary>
        /// Zwraca identyfikator konfiguracji.
        /// </summary>
        protected abstract Guid GetId();

        /// <summary>
        /// Zwraca wersję konfiguracji.
        /// </summary>
        public int? GetVersion()
        {
            return version;
        }

        /// <summary>
        /// Rejestruje dodatkową sekcję konfiguracji.
        /// </summary>
        public void RegisterSection(IConfigurationSection section)
        {
            sections.Add(section);
        }

        Guid IConfigurationSection.Id
        {
            get { return GetId(); }
        }

        string IConfigurationSection.Code
        {
            // The root always reports the document key as its Code rather than a section name.
            get { return ConfigurationKey; }
        }

        bool IConfigurationSection.HasSubsections()
        {
            return true;
        }

        IConfigurationSection[] IConfigurationSection.GetSubsections()
        {
            return sections.ToArray();
        }

        void IConfigurationSection.Load(XElement data)
        {
            if (data.Attribute(ConfigurationVersionKey) != null)
            {
                // int.Parse throws on non-numeric text; a missing attribute leaves the version
                // unchanged.
                version = int.Parse(data.Attribute(ConfigurationVersionKey).Value);
            }
        }

        /// <summary>
        /// The root holds no data of its own, so nothing is saved here.
        /// </summary>
        void IConfigurationSection.Save(XElement data)
        {
        }
    }
}
