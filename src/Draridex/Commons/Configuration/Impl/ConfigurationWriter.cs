using System.Xml.Linq;

namespace Draridex.Commons.Configuration.Impl
{
    /// <summary>
    /// Klasa odpowiedzialna za eksport struktury konfiguracji do struktury XML.
    /// </summary>
    internal sealed class ConfigurationWriter
    {
        /// <summary>
        /// Eksportuje strukturę konfiguracji do struktury XML.
        /// </summary>
        /// <param name="configuration">Instancja struktury konfiguracji.</param>
        /// <param name="document">Dokument XML będący miejscem przeznaczenia danych konfiguracji.</param>
        /// <param name="defaultVersion">Domyślna wersja, używana gdy konfiguracja nie zwróciła wersji.</param>
        public void Write(ConfigurationBase configuration, XDocument document, int defaultVersion)
        {
            FillConfiguration(configuration, document, defaultVersion);
        }

        private void FillConfiguration(ConfigurationBase configuration, XDocument document, int defaultVersion)
        {
            // A version read from the data takes priority; a configuration that never loaded one
            // is stamped with defaultVersion.
            var rootElement = new XElement(ConfigurationBase.ConfigurationKey, new XAttribute(ConfigurationBase.ConfigurationVersionKey, configuration.GetVersion() ?? defaultVersion));
            // The root has to be attached before children are added, so an XDocument passed in
            // with a root already present makes Add throw.
            document.Add(rootElement);
            FillSectionsData(configuration, rootElement);
        }

        private void FillSections(IConfigurationSection section, XContainer container)
        {
            // Each section becomes its own Section element, named by its Code, under its parent's
            // element.
            var element = new XElement(ConfigurationBase.SectionKey, new XAttribute(ConfigurationBase.SectionNameKey, section.Code));
            container.Add(element);
            FillSectionsData(section, element);
        }

        private void FillSectionsData(IConfigurationSection section, XElement element)
        {
            // Saving before recursing makes the section's own data come ahead of its child
            // sections in the element.
            section.Save(element);
            if (!section.HasSubsections())
            {
                return;
            }
            
            foreach (var subsection in section.GetSubsections())
            {
                FillSections(subsection, element);
            }
        }
    }
}
