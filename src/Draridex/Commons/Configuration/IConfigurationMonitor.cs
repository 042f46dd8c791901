using System;

namespace Draridex.Commons.Configuration
{
    /// <summary>
    /// Powiadamia o zapisaniu zmian w konfiguracji.
    /// </summary>
    public interface IConfigurationMonitor
    {
        event EventHandler Changed;
    }
}
