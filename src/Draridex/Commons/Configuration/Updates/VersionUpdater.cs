/*
 * Brings a configuration stream up to the graph's current version. It reads the stream's version,
 * asks the graph for the updater chain, and passes the stream through each updater in turn, each
 * one receiving the previous one's output.
 */
namespace Draridex.Commons.Configuration.Updates
{
    #region Using Directives

    using System.IO;

    #endregion

    /// <summary>
    ///   The version updater.
    /// </summary>
    public sealed class VersionUpdater
    {
        #region Fields

        private readonly VersionGraph graph;
        private readonly IVersionReader versionReader;

        #endregion

        #region Constructors and Destructors

        public VersionUpdater(VersionGraph graph, IVersionReader versionReader)
        {
            this.graph = graph;
            this.versionReader = versionReader;
        }

        #endregion

        #region Public Methods and Operators

        public Stream Update(Stream configuration)
        {
            try
            {
                var version = this.versionReader.GetVersion(configuration);
                var updaters = this.graph.GetPathFrom(version);

                // Reading the version consumed the stream, so it is rewound before the first
                // updater, which requires a seekable stream.
                configuration.Seek(0, SeekOrigin.Begin);

                foreach (var updater in updaters)
                {
                    configuration = updater.Update(configuration);
                }

                // With no updaters, the same stream is returned, rewound to the start.
                return configuration;
            }
            catch
            {
                // On any failure, the stream currently held is closed before the exception is
                // rethrown; after some updates, that is the latest updater's output.
                configuration.Close();
                configuration.Dispose();

                throw;
            }
        }

        #endregion
    }
}
