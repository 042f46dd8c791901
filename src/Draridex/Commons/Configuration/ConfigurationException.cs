using System;

namespace Draridex.Commons.Configuration
{
    /// <summary>
    /// Wyjątek związany z wkazaniem nieprawidłowej konfiguracji.
    /// </summary>
    [Serializable]
    public sealed class ConfigurationException : Exception
    {
        /// <summary>
        /// Thrown when the configuration data is invalid.
        /// </summary>
        public ConfigurationException(string message) : base(message)
        {
        }
    }
}
