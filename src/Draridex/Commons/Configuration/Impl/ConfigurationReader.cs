/*
 * Copies data from an XML document into a configuration tree. The top-level Configuration element
 * goes to the configuration object itself. Each section then loads its own element before its
 * subsections, and each subsection is looked for only among the direct Section children of its
 * parent's element.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Draridex.Commons.Configuration.Impl
{
    /// <summary>
    /// Klasa odpowiedzialna za import struktury konfiguracji ze struktury XML.
    /// </summary>
    internal sealed class ConfigurationReader
    {
        /// <summary>
        /// Importuje strukturę konfiguracji ze struktury XML.
        /// </summary>
        /// <param name="configuration">Instancja struktury konfiguracji.</param>
        /// <param name="document">Dokument XML będący źródłem danych konfiguracji.</param>
        public void Read(ConfigurationBase configuration, XDocument document)
        {
            LoadConfiguration(configuration, document);
        }

        private void LoadConfiguration(ConfigurationBase configuration, XDocument document)
        {
            // Without a top-level Configuration element nothing is loaded, and the configuration
            // keeps the state it was given.
            var rootElement = document.Elements(ConfigurationBase.ConfigurationKey).FirstOrDefault();
            if (rootElement == null)
            {
                return;
            }
            LoadSectionsData(configuration, rootElement);
        }

        private void LoadSections(IConfigurationSection section, XContainer container)
        {
            var elements = from element in container.Elements(ConfigurationBase.SectionKey)
                           let nameAttribute = element.Attribute(ConfigurationBase.SectionNameKey)
                           where nameAttribute != null && nameAttribute.Value == section.Code
                           select element;
            // A subsection is matched by a name attribute equal to its Code; only the first match
            // is used, and with no match the subsection is left untouched.
            var sectionElement = elements.FirstOrDefault();
            if (sectionElement == null)
            {
                return;
            }
            LoadSectionsData(section, sectionElement);
        }

        private void LoadSectionsData(IConfigurationSection section, XElement element)
        {
            section.Load(element);
            if (!section.HasSubsections())
            {
                return;
            }

            foreach (var subsection in section.GetSubsections())
            {
                LoadSections(subsection, element);
            }
        }
    }
}
