using System;

namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Engine
{
    /// <summary>
    /// Contains basic information about release provider.
    /// </summary>
    internal interface IReleaseProviderInfo
    {
        /// <summary>
        /// Gets the unique identifier of the release provider.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets the name of the release provider.
        /// </summary>
        string Name { get; }
    }
}
