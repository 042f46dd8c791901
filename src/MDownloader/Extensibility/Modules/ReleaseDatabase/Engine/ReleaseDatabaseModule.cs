namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Engine
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Common;
    using Providers;

    #region Implementation

    /// <summary>
    /// Runs release searches in the providers; each call gets providers on a browser of its own,
    /// made from the engine context with the current query limit.
    /// </summary>
    internal sealed class ReleaseDatabaseModule : IModule
    {
        private IEngineContext context;
        private int queryLimit = 30;

        #region IModule members

        public void Start(IEngineContext context)
        {
            this.context = context;
        }

        public void ShutDown()
        {
            context = null;
        }

        #endregion
        #region Public methods

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void SetEngineParameters(int queryLimit)
        {
            this.queryLimit = queryLimit;
        }

        public IEnumerable<IReleaseProviderInfo> GetAvailableProviders()
        {
            return CreateProviders();
        }

        public DatabaseQueryResult Search(DatabaseQuery query)
        {
            return GetProvider(query.Provider).Provide(query);
        }

        public DatabaseQueryResult Extend(DatabaseQuery query, DatabaseQueryResult previous)
        {
            return GetProvider(query.Provider).Extend(query, previous);
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Locks the same instance as SetEngineParameters. Every call makes a new browser and new
        /// providers, so a changed limit applies to the next search but not to providers already
        /// handed out.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private IReleaseProvider[] CreateProviders()
        {
            // Throws NullReferenceException before Start or after ShutDown, because context is
            // null then.
            var browser = context.CreateBrowser(null);

            return new IReleaseProvider[] { new OrlyDatabase(browser, queryLimit), new SceneDatabase(browser, queryLimit) };
        }

        /// <summary>
        /// First throws InvalidOperationException when no provider matches the info.
        /// </summary>
        private IReleaseProvider GetProvider(IReleaseProviderInfo info)
        {
            // ProviderBase.Equals compares the ids.
            return CreateProviders().First(provider => provider.Equals(info));
        }

        #endregion
    }

    #endregion
}
