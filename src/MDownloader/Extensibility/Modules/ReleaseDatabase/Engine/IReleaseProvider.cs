namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Engine
{
    /// <summary>
    /// Provides search and querying of release in any database type e.g. FTS, sphinx or others.
    /// </summary>
    internal interface IReleaseProvider : IReleaseProviderInfo
    {
        /// <summary>
        /// Performs a search of given query and returns formatted releases.
        /// </summary>
        /// <param name="query">Query to select releases.</param>
        DatabaseQueryResult Provide(DatabaseQuery query);

        /// <summary>
        /// Extends previous query with all held releases.
        /// </summary>
        /// <param name="query">New query in the case any previous query have been executed.</param>
        /// <param name="previous">Previous query execution result.</param>
        /// <returns>Data that is matching the specified query.</returns>
        DatabaseQueryResult Extend(DatabaseQuery query, DatabaseQueryResult previous);
    }
}
