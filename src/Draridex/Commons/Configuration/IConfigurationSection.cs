using System;
using System.Xml.Linq;

namespace Draridex.Commons.Configuration
{
    /// <summary>
    /// Sekcja konfiguracji zapisywana jako element XML.
    /// </summary>
    public interface IConfigurationSection
    {
        Guid Id { get; }

        string Code { get; }

        bool HasSubsections();

        IConfigurationSection[] GetSubsections();

        void Load(XElement data);

        void Save(XElement data);
    }
}
