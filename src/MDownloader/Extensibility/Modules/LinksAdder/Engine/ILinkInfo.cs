using System;

namespace MDownloader.Extensibility.Modules.LinksAdder.Engine
{
    /// <summary>
    /// Contains information about download link.
    /// </summary>
    internal interface ILinkInfo
    {
        /// <summary>
        /// Gets the identifier of the link.
        /// </summary>
        /// <remarks>
        /// Identifier is required to determine uniquevalue of the link, e.g. to check if there are any duplicates.
        /// </remarks>
        Guid Id { get; }

        /// <summary>
        /// Gets the name of the file referenced by the link.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the size of the file referenced by the link.
        /// </summary>
        MDownloader.Engine.Common.DataSize Size { get; }

        /// <summary>
        /// Gets the absolute URL of the file, e.g. onlinefile.com?id=123.
        /// </summary>
        string Location { get; }

        /// <summary>
        /// Gets the name of the service provider, e.g. OnlineFile.
        /// </summary>
        string Provider { get; }

        /// <summary>
        /// Gets the current status of the file.
        /// </summary>
        LinkStatus Status { get; }
    }
}
