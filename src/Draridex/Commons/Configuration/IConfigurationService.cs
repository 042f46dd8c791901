using System.IO;

namespace Draridex.Commons.Configuration
{
    /// <summary>
    /// Usługa przechowująca strukturę konfiguracji.
    /// </summary>
    public interface IConfigurationService<TConfiguration>
        where TConfiguration : ConfigurationBase, new()
    {
        bool Exists();

        TConfiguration GetConfiguration();

        void Persist(TConfiguration configuration);

        /// <summary>
        /// Export hands the configuration out as a stream; Import reads such a stream back into a
        /// configuration.
        /// </summary>
        Stream Export();

        TConfiguration Import(Stream data);
    }
}
