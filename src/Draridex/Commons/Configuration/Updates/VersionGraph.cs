/*
 * Holds upgrade steps between configuration versions and plans the chain of updaters from a stored
 * version to the current one. Callers register edges with AddUpdater and set the current and
 * default versions. GetPathFrom then walks forward greedily, treating a null version as the
 * default version.
 */
namespace Draridex.Commons.Configuration.Updates
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    ///   The version graph.
    /// </summary>
    public sealed class VersionGraph
    {
        #region Private Fields

        private readonly List<Entry> entries = new List<Entry>();

        private int currentVersion;
        private int defaultVersion;

        #endregion

        #region Public Methods and Operators

        public int GetCurrentVersion()
        {
            return this.currentVersion;
        }

        public void SetCurrentVersion(int version)
        {
            this.currentVersion = version;
        }

        public void SetDefaultVersion(int version)
        {
            this.defaultVersion = version;
        }

        public void AddUpdater(int from, int to, IUpdater updater)
        {
            this.entries.Add(new Entry { From = from, To = to, Updater = updater });
        }

        public IUpdater[] GetPathFrom(int? version)
        {
            // ToArray runs the lazy walk at once, so NotSupportedException surfaces from this
            // call.
            return this.GetPathFromInternal(version).ToArray();
        }

        #endregion

        #region Methods

        private IEnumerable<IUpdater> GetPathFromInternal(int? version)
        {
            // Each step takes, among entries that start at the present version, the one with the
            // highest To, so the plan jumps as far as it can. Example: with current 3 and edges
            // 1→2, 2→3 and 1→3, starting at 1 yields only the 1→3 updater, and starting at 3
            // yields nothing.
            while ((version ?? this.defaultVersion) != this.currentVersion)
            {
                var next =
                    this.entries.Where(entry => (entry.From ?? this.defaultVersion) == (version ?? this.defaultVersion))
                        .OrderByDescending(entry => entry.To).FirstOrDefault();
                // Entry is a struct, so FirstOrDefault with no match returns a zeroed entry rather
                // than null. Its null Updater shows that no edge leaves this version.
                if (next.Updater == null)
                {
                    throw new NotSupportedException();
                }

                version = next.To;
                yield return next.Updater;
            }
        }

        #endregion

        #region Nested Types

        private struct Entry
        {
            #region Public Fields

            public IUpdater Updater;

            public int To;

            public int? From;

            #endregion
        }

        #endregion
    }
}
